/*
 * Exposes the end point's runtime Type for a connector over T.
 */
using System;

namespace Cyravex.Business.SelectionTool.Model
{
	public interface IEndToEndConnector<T>
	{
		Type EndPointType { get; }
	}
}
