using System.Collections.Generic;
using System.Data;
using System.Linq;

using Cyravex.Business.SelectionTool.Services;

namespace Cyravex.Business.SelectionTool.Specific.Ident
{
	/// <summary>
	/// Contains the data from the ident.mdb container which is read from via access and further on sqlite in the new Container table.
	/// Holds the data in a format so that queries are reasonably fast while roughly retaining the original database structure.
	/// 
	/// Access things take a long time:
	/// - Find out whether a single article belongs to a group
	/// - Find out all articles in a certain group
	/// - Find out all serial numbers of an article
	/// 
	/// Therefore values are preloaded into collections here.
	/// </summary>
	public class IdentData
	{
		/// <summary>
		/// Values in the first cell that pick which kind of row is read from a table.
		/// </summary>
		public struct RowIdentifiers
		{
			public const string Group = "Group";
			public const string GroupsToGroups = "GroupsToGroups";
			public const string ArticleToTexts = "ArticleToTexts";
			public const string GroupsToTexts = "GroupsToTexts";
			public const string ArticleToArticles = "ArticleToArticles";
			public const string GroupToGroups = "GroupToGroups";
			public const string GroupsToAccessoryGroups = "GroupsToAccessoryGroups";
		}

		public struct SpecialGroups
		{
			public const string Rs232Ascii = "Rs232Ascii";
			public const string Rs232 = "Rs232";
			public const string ForeignIoLink = "ForeignIoLink";
			public const string Rs232Rs422 = "Rs232Rs422";
			public const string Ethernet = "Ethernet";
			public const string DirectOrSwitch = "DirectOrSwitch";
			public const string Serial = "Serial";
			public const string Usb = "Usb";
		}

		/// <summary>
		/// Groups that GroupToGroups rows may name but which are never resolved to articles.
		/// </summary>
		public static readonly string[] SpecialGroupsList = {
			SpecialGroups.Rs232Ascii,
			SpecialGroups.Rs232,
			SpecialGroups.ForeignIoLink,
			SpecialGroups.Rs232Rs422,
			SpecialGroups.Ethernet,
			SpecialGroups.DirectOrSwitch,
			SpecialGroups.Serial,
			SpecialGroups.Usb
		};

		private readonly IProductService _productService;

		public IdentData(IProductService productService)
		{
			_productService = productService;

			// The groups must be loaded first, because the group mappings look up their articles
			// through ArticleGroups.
			ArticleGroups = CreateArticleGroups();
			SingleArticleMapping = CreateSingleArticleMappings();
		}

		public Dictionary<string, ISet<string>> ArticleGroups { get; }

		public Dictionary<string, ISet<string>> SingleArticleMapping { get; }

		private void AddArticleToArticleMappings(IDictionary<string, ISet<string>> result)
		{
			foreach (var row in GetRows(IdentDataTypes.ArticleMapping, RowIdentifiers.ArticleToArticles, 2))
			{
				var cells = GetCells(row, true).ToList();
				if (cells.Count < 2)
				{
					continue;
				}
				// Cell 0 holds the row identifier, cell 1 the key, and the rest the mapped values;
				// empty cells are already removed, so later cells shift left.
				AddEntries(result, cells[1], cells.Skip(2));
			}
		}

		/// <summary>
		/// The key is created only when there is at least one entry, so an empty list adds no key.
		/// Duplicate entries collapse in the set.
		/// </summary>
		public void AddEntries<T>(IDictionary<T, ISet<string>> target, T key, IEnumerable<string> newEntries)
		{
			foreach (var entry in newEntries)
			{
				if (!target.ContainsKey(key))
				{
					target.Add(key, new HashSet<string>());
				}

				target[key].Add(entry);
			}
		}

		public void AddEntries<T>(IDictionary<T, IList<string>> target, T key, IEnumerable<string> newEntries)
		{
			foreach (var entry in newEntries)
			{
				if (!target.ContainsKey(key))
				{
					target.Add(key, new List<string>());
				}

				target[key].Add(entry);
			}
		}

		private void AddGroupToGroupsMappings(IDictionary<string, ISet<string>> result)
		{
			foreach (var row in GetRows(IdentDataTypes.ArticleMapping, RowIdentifiers.GroupToGroups, 2))
			{
				var cells = GetCells(row, true).ToList();
				if (cells.Count < 2)
				{
					continue;
				}

				//Normal behavior eg. MlfbGroupsSW300 -> Group "SW300"...
				var availableArticles = GetArticlesForGroup(cells[1]);

				//Filtering SpecialGroupsList Group
				var referencedArticles = cells.Skip(2)
				                              .Where(cell => !SpecialGroupsList.Contains(cell))
				                              .SelectMany(GetArticlesForGroup).ToList();

				// Every article of the source group gets every article of the referenced groups,
				// so a source group of 3 and referenced groups totalling 5 add 15 pairs.
				foreach (var availableArticle in availableArticles)
				{
					AddEntries(result, availableArticle, referencedArticles);
				}
			}
		}

		private Dictionary<string, ISet<string>> CreateArticleGroups()
		{
			var result = new Dictionary<string, ISet<string>>();
			foreach (var row in GetRows(IdentDataTypes.ArticleGroups, RowIdentifiers.Group, 2))
			{
				var cells = GetCells(row, true).ToList();
				if (cells.Count < 2)
				{
					continue;
				}
				AddEntries(result, cells[1], cells.Skip(2));
			}
			return result;
		}

		private Dictionary<string, ISet<string>> CreateSingleArticleMappings()
		{
			var result = new Dictionary<string, ISet<string>>();

			AddArticleToArticleMappings(result);
			AddGroupToGroupsMappings(result);

			return result;
		}

		public IEnumerable<string> GetArticlesForGroup(string groupName)
		{
			return ArticleGroups.ContainsKey(groupName) ? ArticleGroups[groupName] : Enumerable.Empty<string>();
		}

		public IEnumerable<string> GetArticlesForSingleArticle(string singleArticle)
		{
			// The results are sorted by mlfb so callers always get the same order.
			return !SingleArticleMapping.ContainsKey(singleArticle) ? Enumerable.Empty<string>() : SingleArticleMapping[singleArticle].OrderBy(mlfb => mlfb);
		}

		public IEnumerable<string> GetCells(DataRow row, bool removeEmptyCells)
		{
			// .Trim().Replace(" ", "") is needed to handle the wrongly typed table in database.
			var cells = row.ItemArray.Select(cell => cell.ToString().Trim().Replace(" ", ""));

			return removeEmptyCells ? cells.Where(s => !string.IsNullOrEmpty(s)) : cells;
		}

		/// <summary>
		/// Gets all communication module mlfbs for a given reader mlfb.
		/// </summary>
		public IEnumerable<string> GetCommunicationModuleMlfbs(string readerMlfb)
		{
			return GetArticlesForSingleArticle(readerMlfb).Where(IsCommunicationModule);
		}

		public IEnumerable<DataRow> GetRows(IdentDataTypes dataType, string rowIdentifier, int minLength)
		{
			// minLength guards the cell-0 access and makes sure a key cell exists.
			return _productService.GetIdentData(dataType).AsEnumerable().Where(row => row.ItemArray.Length >= minLength && row[0].ToString() == rowIdentifier);
		}

		public bool IsCommunicationModule(string mlfb)
		{
			return IsMemberOfArticleGroup(mlfb, "CommunicationModule") || IsMemberOfArticleGroup(mlfb, "IoLinkMaster") || IsMemberOfArticleGroup(mlfb, "Rfid");
		}

		private bool IsMemberOfArticleGroup(string mlfb, string groupName)
		{
			return _productService.IsMemberOfArticleGroup(mlfb, groupName);
		}
	}
}
