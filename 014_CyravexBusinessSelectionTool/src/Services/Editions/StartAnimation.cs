/*
 * Names a start animation and its graphic path, with an initially empty set of translations.
 * Translation's value equality makes the set drop exact duplicates.
 */
using System.Collections.Generic;

namespace Cyravex.Business.SelectionTool.Services.Editions
{
	public class StartAnimation
	{
		public StartAnimation(string name, string graphicPath)
		{
			Name = name;
			GraphicPath = graphicPath;
			Texts = new HashSet<Translation>();
		}

		public string GraphicPath { get; }

		public string Name { get; }

		public ISet<Translation> Texts { get; }
	}
}
