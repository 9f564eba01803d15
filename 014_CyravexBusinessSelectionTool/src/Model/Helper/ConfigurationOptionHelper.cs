/*
 * Manages configuration options kept as nodes of a solution graph. One option container hangs off
 * the solution, options hang off that container through association edges, and articles are tied
 * to options through connections of type "ConfigurationOptionAssignment".
 * CreateNewContainerIfNeeded has to run before the option methods, because GetConfigurationOptions
 * and AddConfigurationOption look up the container with Single() and throw when the graph holds
 * none or several. Option order comes from the Sort field, which AddConfigurationOption sets to
 * one more than the current maximum.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Graph;
using Cyravex.Graph.Algorithms;
using Cyravex.Text;

namespace Cyravex.Business.SelectionTool.Model.Helper
{
	/// <summary>
	/// Provides methods for modifying and evaluating configuration options and option containers.
	/// </summary>
	public static class ConfigurationOptionHelper
	{
		#region Constants and Fields

		private const string DefaultBaseOptionName = "ConfigurationOptions.BaseOption.DefaultName";
		private const string DefaultBaseName = "ConfigurationOptions.Option.DefaultName";
		/// <summary>
		/// Number of numbered placeholder options that AddDefaultOptionsIfNeeded creates, counted
		/// from 1.
		/// </summary>
		private const int NumberOfDefaultOptions = 3;

		#endregion Constants and Fields

		#region Methods

		/// <summary>
		/// Adds the base option to the <paramref name="solutionGraph"/> if needed.
		/// </summary>
		/// <param name="solutionGraph">The solution graph to add the option(s) to.</param>
		/// <param name="textProvider">The text provider.</param>
		public static void AddBaseOptionIfNeeded(ISolutionGraph solutionGraph, ITextProvider<string> textProvider)
		{
			// SingleOrDefault throws if the graph already holds two base options, so duplicates
			// surface here instead of being skipped.
			ConfigurationOption existingOption = GetConfigurationOptions(solutionGraph).SingleOrDefault(t => t.IsBaseOption);
			if (null != existingOption)
			{
				return;
			}
			// The base option gets the looked-up default name, and AddConfigurationOption then
			// places it after any options already present.
			ConfigurationOption baseOption = SolutionFactory.CreateBaseConfigurationOption(
				textProvider.GetText(DefaultBaseOptionName),
				String.Empty);

			AddConfigurationOption(solutionGraph, baseOption);
		}

		/// <summary>
		/// Adds the configuration option.
		/// </summary>
		/// <param name="configurationOption">The configuration option.</param>
		public static void AddConfigurationOption(ISolutionGraph solutionGraph, ConfigurationOption configurationOption)
		{
			var container = GetConfigurationOptionContainer(solutionGraph);
			// The query runs before AddNode, so the new option is not counted. Example: existing
			// sorts 1, 2 and 5 give 6, and with no options DefaultIfEmpty(0) yields 0, so the
			// first option gets 1.
			var sort = GetConfigurationOptions(solutionGraph).Select(co => co.Sort).DefaultIfEmpty(0).Max() + 1;
			configurationOption.Sort = sort;

			solutionGraph.AddNode(configurationOption);
			// Checking for the edge first keeps a repeated call for the same option from adding a
			// second container-to-option edge.
			if (!solutionGraph.ExistsEdge(container, configurationOption))
			{
				solutionGraph.AddEdge(new IdentifiableAssociation
				{
					Source = container,
					Target = configurationOption
				});
			}
		}

		public static void AddConfigurationOptionContainer(ISolutionGraph graph, Solution solution,
			ConfigurationOptionContainer container)
		{
			graph.AddNode(container);
			// Same guard as for options: only one solution-to-container edge is added, however
			// often this is called.
			if (!graph.ExistsEdge(solution, container))
			{
				graph.AddEdge(new IdentifiableAssociation {Source = solution, Target = container});
			}
		}

		/// <summary>
		/// Adds the default options if needed.
		/// </summary>
		/// <param name="container">The option container.</param>
		/// <param name="solutionGraph">The solution graph.</param>
		/// <param name="textProvider">The text provider.</param>
		public static void AddDefaultOptionsIfNeeded(ConfigurationOptionContainer container,
			ISolutionGraph solutionGraph, ITextProvider<string> textProvider)
		{
			// The container flag decides, not the current option count, so defaults the user has
			// deleted are not recreated on a later call.
			if (container.ConfigurationOptionsInitialized)
			{
				return;
			}

			string defaultName = textProvider.GetText(DefaultBaseName);

			for (int i = 1; i <= NumberOfDefaultOptions; i++)
			{
				// The looked-up text is used as a format string with i as its argument, so each
				// option gets its number 1, 2 or 3 wherever the text holds {0}.
				ConfigurationOption option = SolutionFactory.CreateConfigurationOption(
					String.Format(defaultName, i),
					String.Empty);

				AddConfigurationOption(solutionGraph, option);
			}

			// The flag is set only after all options are added; if an add throws partway, a later
			// call adds the full set again.
			container.ConfigurationOptionsInitialized = true;
		}

		/// <summary>
		/// Assigns an article to a config option.
		/// </summary>
		/// <param name="solutionGraph">The <see cref="ISolutionGraph"/> in which resides the <see cref="ConfigurationOption"/>.</param>
		/// <param name="configurationOption">The configuration option.</param>
		/// <param name="article">The article to be assigned to the option.</param>
		public static void AssignToConfigurationOption(ISolutionGraph solutionGraph,
			ConfigurationOption configurationOption, Article article)
		{
			// Skipping an existing assignment keeps the option-to-article connection unique.
			if (IsConnected(solutionGraph, configurationOption, article))
			{
				return;
			}

			var connection = new Connection {ConnectionType = "ConfigurationOptionAssignment"};
			ConnectionHelper.Add(solutionGraph, connection, configurationOption, article);
		}

		public static ConfigurationOptionContainer CreateNewContainerIfNeeded(Solution solution,
			ISolutionGraph solutionGraph)
		{
			// SingleOrDefault throws when the solution has more than one direct container child,
			// and yields null when it has none.
			ConfigurationOptionContainer optionContainer =
				GetConfigurationOptionContainers(solutionGraph, solution).SingleOrDefault();

			if (null != optionContainer)
			{
				return optionContainer;
			}

			optionContainer = SolutionFactory.CreateConfigurationOptionContainer();
			AddConfigurationOptionContainer(solutionGraph, solution, optionContainer);

			return optionContainer;
		}

		public static IEnumerable<Article> GetArticlesConnectedToOption(ISolutionGraph graph, ConfigurationOption option)
		{
			// Walks breadth-first over outgoing aggregation edges from the option and keeps only
			// the Article nodes reached.
			return Search<IGraph, INode, IEdge>.BreathFirst
				.OutgoingNodes(graph, option, AggregationType.Aggregation, null)
				.OfType<Article>();
		}

		public static ConfigurationOption GetBaseConfigurationOption(ISolutionGraph solutionGraph)
		{
			// FirstOrDefault lets a second base option pass here, unlike AddBaseOptionIfNeeded; a
			// missing one raises ArgumentException.
			ConfigurationOption baseOption = GetConfigurationOptions(solutionGraph)
				.FirstOrDefault(option => option.IsBaseOption);

			if (baseOption == null)
			{
				throw new ArgumentException("Basis configuration option is not set.");
			}

			return baseOption;
		}

		private static ConfigurationOptionContainer GetConfigurationOptionContainer(ISolutionGraph solutionGraph)
		{
			// Searches the whole graph rather than one solution, so Single() throws when there are
			// zero or several containers.
			return solutionGraph.GetIdentifiables<ConfigurationOptionContainer>().Single();
		}

		public static IEnumerable<ConfigurationOptionContainer> GetConfigurationOptionContainers(
			ISolutionGraph solutionGraph, Solution solution)
		{
			return solutionGraph.GetDirectChildren<ConfigurationOptionContainer>(solution, false);
		}

		public static IEnumerable<ConfigurationOption> GetConfigurationOptions(this ISolutionGraph solutionGraph)
		{
			ConfigurationOptionContainer container = GetConfigurationOptionContainer(solutionGraph);

			// Results are ordered by ascending Sort, which is the order AddConfigurationOption
			// assigned.
			return solutionGraph.GetDirectChildren<ConfigurationOption>(container, false)
				.OrderBy(option => option.Sort);
		}

		public static IEnumerable<ConfigurationOption> GetConfigurationOptions(this ISolutionGraph graph, Article article)
		{
			// Mirror of GetArticlesConnectedToOption: follows incoming aggregation edges from the
			// article and keeps the ConfigurationOption nodes.
			return Search<IGraph, INode, IEdge>.BreathFirst
				.IncomingNodes(graph, article, AggregationType.Aggregation, null)
				.OfType<ConfigurationOption>();
		}

		public static bool IsConnected(this ISolutionGraph solutionGraph, ConfigurationOption configOption, Article article)
		{
			// Only assignment connections of the article are examined, and the option is matched
			// by Id rather than by reference.
			return ConnectionHelper.GetConnections(solutionGraph, article, true,
				conn => conn.ConnectionType == "ConfigurationOptionAssignment")
				.Any(conn => conn.Source.Id == configOption.Id);
		}

		public static bool IsConnected(this ISolutionGraph solutionGraph, IEnumerable<ConfigurationOption> configOptions,
			Article article)
		{
			return configOptions.Any(configurationOption => IsConnected(solutionGraph, configurationOption, article));
		}

		private static bool IsConnectionToArticle(Article article, Connection connection)
		{
			// The 'as' cast yields null for non-article targets, so those connections never match
			// a non-null article.
			return (connection.Target as Article) == article &&
			       connection.ConnectionType == "ConfigurationOptionAssignment";
		}

		public static void RemoveConfigurationOption(ISolutionGraph solutionGraph, ConfigurationOption configurationOption)
		{
			solutionGraph.Remove(configurationOption);
		}

		public static void RemoveFromConfigurationOption(ISolutionGraph solutionGraph,
			ConfigurationOption configurationOption, Article article)
		{
		    IEnumerable<Connection> connections =
		        ConnectionHelper.GetDirectOutgoingConnections(solutionGraph, configurationOption, c => IsConnectionToArticle(article, c));

			// The filtered connections are copied to an array before being handed to Remove.
			ConnectionHelper.Remove(solutionGraph, connections.ToArray());
		}

        #endregion Methods
    }
}
