/*
 * Returns string triples describing the potential distribution on a slot, using the device,
 * solution graph and product service.
 */
using System;
using System.Collections.Generic;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Business.SelectionTool.Services
{
	public interface IArticleImageService
	{
		IEnumerable<Tuple<string, string, string>> GetPotentialDistributionOnSlot(Slot slot, Device device, ISolutionGraph solutionGraph, IProductService productService);
	}
}
