using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Model.ValueObjects;
using Cyravex.Collections.Generic;
using Cyravex.ServiceLocation;
using Cyravex.Text;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace Cyravex.Business.SelectionTool.Services
{
	/// <summary>
	/// Wandelt Bestellelemente in verschiedene Formate um.
	/// </summary>
	public class OrderItemsService : IOrderItemsService
	{
		#region Structs

		#region HtmlStructure

		/// <summary>
		/// Stellt Struktur-Konstanten für HTML-Strukturen zur Verfügung.
		/// </summary>
		public struct HtmlStructure
		{
			#region Structs

			#region AttributeValues

			/// <summary>
			/// Stellt allgemeine Attributwerte zur Verfügung.
			/// </summary>
			public struct AttributeValues
			{
				#region Structs

				#region Enctype

				/// <summary>
				/// Stellt Werte für das ENCTYPE-Attribut bereit.
				/// </summary>
				public struct Enctype
				{
					#region Constants

					public const string MultipartFormData = "MULTIPART/FORM-DATA";
					public const string ApplicationFormUrlencoded = "application/x-www-form-urlencoded";

					#endregion
				}

				#endregion

				#region Input

				/// <summary>
				/// Stellt Werte für das Input-Element bereit.
				/// </summary>
				public struct Input
				{
					#region Structs

					#region Types

					/// <summary>
					/// Stellt Werte für das Type-Attribut bereit.
					/// </summary>
					public struct Types
					{
						#region Constants

						public const string Submit = "submit";
						public const string Text = "text";

						#endregion
					}

					#endregion

					#endregion
				}

				#endregion

				#region Language

				/// <summary>
				/// Stellt Werte für das Language-Attribut bereit.
				/// </summary>
				public struct Language
				{
					#region Constants

					public const string JavaScript = "JavaScript";

					#endregion
				}

				#endregion

				#region Method

				/// <summary>
				/// Stellt Werte für das Method-Attribut bereit.
				/// </summary>
				public struct Method
				{
					#region Constants

					public const string Post = "post";

					#endregion
				}

				#endregion

				#endregion
			}

			#endregion

			#region Attributes

			/// <summary>
			/// Stellt Attribut-Konstanten für HTML-Strukturen zur Verfügung.
			/// </summary>
			public struct Attributes
			{
				#region Constants

				public const string Action = "action";
				public const string Cols = "cols";
				public const string Enctype = "ENCTYPE";
				public const string Language = "language";
				public const string Method = "method";
				public const string Name = "name";
				public const string Rows = "rows";
				public const string Style = "style";
				public const string Target = "target";
				public const string Type = "type";
				public const string Value = "value";
				public const string ProductId = "PRODUCT_ID";
				public const string Quantity = "QUANTITY";
                public const string Editype = "EDITYPE";
                #endregion
            }

			#endregion

			#region Elements

			/// <summary>
			/// Stellt Element-Konstanten für HTML-Strukturen zur Verfügung.
			/// </summary>
			public struct Elements
			{
				#region Constants

				public const string Body = "body";
				public const string Div = "div";
				public const string Form = "form";
				public const string Html = "html";
				public const string Input = "input";
				public const string Script = "script";
				public const string Span = "span";
				public const string TextArea = "textarea";
                public const string EdiText = "edi_text";

                public const string Cart = "cart";
				public const string Item = "item";

				#endregion
			}

			#endregion

			#endregion
		}

		#endregion

		#endregion

		#region Methods

		#region private

		private void AddEcRowsInformation(OrderItem orderItem, XElement mallItem)
		{
			if (orderItem == null)
			{
				return;
			}

			if (mallItem == null)
			{
				return;
			}

			Article article = orderItem.Articles.FirstOrDefault();
			if (null == article)
			{
				return;
			}

			// Only the first article of the order item is read, because merged articles share a
			// summary value. A missing property or one of another type makes the "as" cast give
			// null, and the row is then skipped.
			IScalarTypeDictionary<string, object> eRows = article.GetProperty("ERow") as IScalarTypeDictionary<string, object>;
			if (eRows != null)
			{
                // Builds one element carrying the "ERow" entries as "key:value" pairs joined by
                // '#'. Given {A:1, B:2}, the aggregate yields "A:1#B:2#" and the trailing '#' is
                // trimmed, so the value is "A:1#B:2".
                XElement ediTextElement = new XElement(HtmlStructure.Elements.EdiText);
                ediTextElement.SetAttributeValue(HtmlStructure.Attributes.Editype, "E");
                string eRowsString = eRows.Aggregate(string.Empty, (current, eRow) => current + string.Format("{0}:{1}{2}", eRow.Key, eRow.Value, "#"));
				// An empty dictionary aggregates to an empty string, so no empty edi_text element
				// is ever added to the item.
				if (!String.IsNullOrEmpty(eRowsString))
				{
					ediTextElement.SetValue(eRowsString.TrimEnd("#"));
					mallItem.Add(ediTextElement);
				}
			}

			// Same shape as the "ERow" block, but built from "CRow" with EDITYPE "C". An item can
			// carry neither, one or both elements.
			IScalarTypeDictionary<string, object> cRows = article.GetProperty("CRow") as IScalarTypeDictionary<string, object>;
			if (cRows != null)
			{
				XElement ediTextElement = new XElement(HtmlStructure.Elements.EdiText);
				ediTextElement.SetAttributeValue(HtmlStructure.Attributes.Editype, "C");
				string cRowsString = cRows.Aggregate(string.Empty, (current, cRow) => current + string.Format("{0}:{1}{2}", cRow.Key, cRow.Value, "#"));
				if (!String.IsNullOrEmpty(cRowsString))
				{
					ediTextElement.SetValue(cRowsString.TrimEnd("#"));
					mallItem.Add(ediTextElement);
				}
			}
		}

		private XElement ConvertToMallXml(IEnumerable<OrderItem> orderItems)
		{
			if (orderItems == null)
			{
				return null;
			}

			// Materialised once so that Any() and the loop below do not each enumerate a lazy
			// source again.
			orderItems = orderItems.ToList();
			// Returning null for a null or empty input is what makes the public Mall export return
			// an empty string instead of a form with an empty cart.
			if (!orderItems.Any())
			{
				return null;
			}

			XElement cart = new XElement(HtmlStructure.Elements.Cart);
			cart.SetAttributeValue("IF_VERSION", "2.0");

			foreach (OrderItem orderItem in orderItems)
			{
				XElement item = new XElement(HtmlStructure.Elements.Item);
				item.SetAttributeValue(HtmlStructure.Attributes.ProductId, orderItem.ArticleMlfb);
				item.SetAttributeValue(HtmlStructure.Attributes.Quantity, orderItem.ExportQuantity);

                AddEcRowsInformation(orderItem, item);

				cart.Add(item);
			}

			return cart;
		}

		/// <summary>
		/// Builds a hidden HTML page whose script posts the form straight away. The cart XML is
		/// placed inside the textarea named "xmlpayload", so it is sent as that field's content.
		/// </summary>
		private XElement CreateOrderAsCommercialMall(XElement cartElement)
		{
			XElement htmlElement = new XElement(HtmlStructure.Elements.Html);
			XElement bodyElement = new XElement(HtmlStructure.Elements.Body);
			// The body is hidden, and the submit button only matters if the script does not run.
			bodyElement.SetAttributeValue(HtmlStructure.Attributes.Style, "display:none;");

			htmlElement.Add(bodyElement);

			XElement divElement = new XElement(HtmlStructure.Elements.Div);	
			bodyElement.Add(divElement);

			XElement formElement = new XElement(HtmlStructure.Elements.Form);
			formElement.SetAttributeValue(HtmlStructure.Attributes.Name, "SUBMITFORM");
			formElement.SetAttributeValue(HtmlStructure.Attributes.Method, "post");
			formElement.SetAttributeValue(HtmlStructure.Attributes.Enctype, "MULTIPART/FORM-DATA");
			formElement.SetAttributeValue(HtmlStructure.Attributes.Action, "https://mall.industry.siemens.com/goos/catalog/Pages/ca01/intreceivepartslist.ashx");
			formElement.SetAttributeValue(HtmlStructure.Attributes.Target, "_top");
			divElement.Add(formElement);

			XElement spanElement = new XElement(HtmlStructure.Elements.Span);
			spanElement.SetAttributeValue(HtmlStructure.Attributes.Style, "width:1;height:1");

			formElement.Add(spanElement);

			XElement textAreaElement = new XElement(HtmlStructure.Elements.TextArea);
			textAreaElement.SetAttributeValue(HtmlStructure.Attributes.Name, "xmlpayload");
			textAreaElement.SetAttributeValue(HtmlStructure.Attributes.Cols, "100");
			textAreaElement.SetAttributeValue(HtmlStructure.Attributes.Rows, "50");
			textAreaElement.Add(cartElement);
			formElement.Add(textAreaElement);

			XElement inputElement = new XElement(HtmlStructure.Elements.Input);
			inputElement.SetAttributeValue(HtmlStructure.Attributes.Type, "submit");
			inputElement.SetAttributeValue(HtmlStructure.Attributes.Value, "go");
			formElement.Add(inputElement);

			XElement scriptElement = new XElement(HtmlStructure.Elements.Script);
			scriptElement.SetAttributeValue(HtmlStructure.Attributes.Language, "JavaScript");
			// The script looks the form up by the name "SUBMITFORM", so this name must match the
			// form's name attribute.
			scriptElement.Value = "document.SUBMITFORM.submit();";

			// The script is added after the form inside the div, so the form already exists when
			// the script runs.
			divElement.Add(scriptElement);

			return htmlElement;
		}

		private IEnumerable<OrderItem> FillOrderItems(Device device, ISolutionGraph solutionGraph)
		{
			// Device and project are stamped on every item after grouping, so the items built from
			// one device always share them.
			Project project = solutionGraph.GetParent<Project>(device);

			IEnumerable<OrderDelta> orderDeltas = DeviceHelper.GetOrderDeltas(solutionGraph, device);
			// Articles of the device are grouped by summary value. An empty result returns a fresh
			// list before the loop.
			List<OrderItem> orderItems = GetOrderItems(DeviceHelper.GetArticles<Article>(solutionGraph, device, false), orderDeltas).ToList();
			if (!orderItems.Any())
			{
				return new List<OrderItem>();
			}
			orderItems.ForEach(orderItem =>
			{
				orderItem.Device = device;
				orderItem.Project = project;
			});

			return orderItems;
		}

		private IEnumerable<OrderItem> FillOrderItems(ArticleContainer container, ISolutionGraph solutionGraph)
		{
			IEnumerable<OrderDelta> orderDeltas = ArticleContainerHelper.GetOrderDeltas(solutionGraph, container);
			List<OrderItem> orderItems = GetOrderItems(ArticleContainerHelper.GetArticles<Article>(solutionGraph, container, false), orderDeltas).ToList();
			if (!orderItems.Any())
			{
				return new List<OrderItem>();
			}

			orderItems.ForEach(orderItem => { orderItem.ArticleContainer = container; });

			return orderItems;
		}

		/// <summary>
		/// Retrieves the OrderItems from the current Project.
		/// </summary>
		/// <returns>OrderItems of the project.</returns>
		private IEnumerable<OrderItem> GetOrderItems(IEnumerable<Article> articles, IEnumerable<OrderDelta> orderDeltas)
		{
			// 1. create dictionary for result
			Dictionary<string, OrderItem> dic = new Dictionary<string, OrderItem>();

			// 2. cast parameters for better performance
			articles = articles as List<Article> ?? articles.ToList();
			orderDeltas = orderDeltas as List<OrderDelta> ?? orderDeltas.ToList();

			// 3. fill result dictionary
			foreach (Article articleItem in articles.Where(item => item.IsOrder))
			{
				OrderItem orderItemCandidate = new OrderItem
				{
					Articles = new List<Article> { articleItem }
				};

				// Articles with the same summary value are merged into one order item. Only the
				// first article of a group chooses the order delta, and later articles are just
				// appended to the item.
				OrderItem foundOrderItem = dic.GetKeyValue(orderItemCandidate.SummaryValue);
				if (foundOrderItem != null)
				{
					// a second ArticleItem with same summary value
					foundOrderItem.Articles.Add(articleItem);
				}
				else
				{
					// first ArticleItem with the effected summary value
					orderItemCandidate.OrderDelta = OrderHelper.GetSuitableOrderDelta(articleItem, orderDeltas);
					dic.Add(orderItemCandidate.SummaryValue, orderItemCandidate);
				}
			}

			return dic.Values;
		}

		#endregion

		#region public

		#region IOrderItemsService

		/// <summary>
		/// Erzeugt die Ausgabe des Kommerziellen teils im CA01-Format.
		/// </summary>
		/// <param name="orderItems">Bestellelements.</param>
		/// <returns>Kommerzielle Ausgabe.</returns>
		public string CreateOrderAsCommercialCa01(IEnumerable<OrderItem> orderItems)
		{
			List<OrderItem> orderItemsList = orderItems == null ? new List<OrderItem>() : orderItems.ToList();

			StringBuilder sb = new StringBuilder();

			foreach (OrderItem orderItem in orderItemsList)
			{
				// Only the first article supplies the row text, so an order item with an empty
				// Articles list throws here. Each output line is "MLFB<TAB>quantity<TAB>rows", and
				// the rows inside it are joined by "\n".
				string ecRowText = ArticleHelper.GetEcRowsAsRawText(orderItem.Articles[0], "\n", false, ArticleProperties.Values.RowTypes.Undefine);
				sb.AppendLine(string.Format("{0}\t{1}\t{2}", orderItem.ArticleMlfb, orderItem.ExportQuantity, ecRowText));
			}

			return sb.ToString();
		}
		/// <summary>
		/// Erzeugt die Ausgabe des kommerziellen teils im Mall-Format.
		/// </summary>
		/// <param name="orderItems">Bestellelements.</param>
		/// <returns>Kommerzielle Ausgabe.</returns>
		public string CreateOrderAsCommercialMall(IEnumerable<OrderItem> orderItems)
		{
			XElement cartElement = ConvertToMallXml(orderItems);
			if (cartElement == null)
			{
				return string.Empty;
			}

			XElement submitFormElement = CreateOrderAsCommercialMall(cartElement);
			return submitFormElement.ToString();
		}

		/// <summary>
		/// Integriert die gegebenen <see cref="OrderItem">OrderItems</see>,
		/// berücksichtigt dabei den Multipler und ob die Integration
		/// optimiert werden soll.
		/// </summary>
		/// <param name="orderItems">Die Elemente, die integriert werden sollen.</param>
		/// <param name="optimized">Gibt an, ob die Integration optimiert werden soll.
		/// </param>
		/// <param name="multiplier">Der Multiplikator.
		/// Da die Geräte, in denen die Artikel aufgeführt sind, schon mit dem
		/// Multiplikator multipliziert sind, muss im optimierten Fall der
		/// Multiplikator minus 1 genommen werden als Multiplikation. Im anderen
		/// Fall wird der Multiplikator so benutzt, wie er gegeben ist.
		/// </param>
		/// <returns>Ein Liste von <see cref="OrderItem">OrderItems</see>, welche
		/// integriert sind.</returns>
		/// <exception cref="ArgumentOutOfRangeException">Falls der Multiplikator
		/// kleiner als 1 ist, wird diese Ausnahme geworfen.</exception>
		public List<OrderItem> IntegrateOrderItems(List<OrderItem> orderItems, int multiplier = 1, bool optimized = true)
		{
			// A multiplier of 0 or less is rejected before any grouping takes place.
			if (1 > multiplier)
			{
				throw new ArgumentOutOfRangeException("multiplier");
			}

			Dictionary<string, OrderItem> dictionary = new Dictionary<string, OrderItem>();
			// A null list throws here, because it is enumerated without a check.
			foreach (OrderItem currentOrderItem in orderItems)
			{
				// Items are merged by summary value. The first item of a group makes a new
				// OrderItem, so the input items are not changed by the additions below.
				if (!dictionary.ContainsKey(currentOrderItem.SummaryValue))
				{
					OrderDelta orderDelta = null;
					List<Article> articles = new List<Article>();
					articles.Add(currentOrderItem.Articles);

					if (null != currentOrderItem.OrderDelta)
					{
						// The delta is copied rather than shared, because the += below would
						// otherwise change the delta of the input item as well.
						orderDelta = new OrderDelta(currentOrderItem.ArticleMlfb)
						{
							// Problem with reference: Changing Number and NumberAuto also changes instance of currentOrderItem.OrderDelta
							Number = currentOrderItem.OrderDelta.Number,
							NumberAuto = currentOrderItem.OrderDelta.NumberAuto,
						};
					}
					else
					{
						orderDelta = new OrderDelta(currentOrderItem.ArticleMlfb);
					}

					dictionary.Add(
						currentOrderItem.SummaryValue,
						new OrderItem
						{
							Articles = articles,
							OrderDelta = orderDelta,
							Device = currentOrderItem.Device,
							CommercialData = currentOrderItem.CommercialData
						});
				}
				else
				{
					OrderItem found = dictionary.GetKeyValue(currentOrderItem.SummaryValue);
					found.Articles.Add(currentOrderItem.Articles);

					if (null == found.OrderDelta && null != currentOrderItem.OrderDelta)
					{
						OrderDelta newOrderDelta = new OrderDelta(currentOrderItem.ArticleMlfb)
						{
							// Problem with reference: Changing Number and NumberAuto also changes instance of currentOrderItem.OrderDelta
							Number = currentOrderItem.OrderDelta.Number,
							NumberAuto = currentOrderItem.OrderDelta.NumberAuto
						};

						found.OrderDelta = newOrderDelta;
					}
					else if (null != found.OrderDelta && null != currentOrderItem.OrderDelta)
					{
						// The counts of later items in a group add to the copied delta. For
						// example, Number 2 plus 3 gives 5, while the input item keeps 2.
						found.OrderDelta.Number += currentOrderItem.OrderDelta.Number;
						found.OrderDelta.NumberAuto += currentOrderItem.OrderDelta.NumberAuto;
					}
				}
			}

			// Items whose ExportQuantity is 0 are left out before the multiplier is applied.
			List<OrderItem> result = dictionary.Values.Where(orderItem => orderItem.ExportQuantity != 0).ToList();
			foreach (OrderItem currentOrderItem in result)
			{
				if (optimized)
				{
					int allArticleCount = currentOrderItem.AllArticleCount;
					// In the optimised case the devices already count once, so multiplier − 1 more
					// units per article are added. With 4 articles and a multiplier of 3, that is
					// 4·2 = 8 more. Each item in the result has an OrderDelta, because one is
					// always set when the item is created.
					currentOrderItem.OrderDelta.Number += (allArticleCount * (multiplier - 1));
				}
			}

			// When not optimised, the whole list is repeated multiplier times. The repeats are the
			// same instances, not copies.
			int repetitions = optimized ? 1 : multiplier;

			return Enumerable.Repeat(result, repetitions).SelectMany(x => x).ToList();
		}

		/// <summary>
		/// Sortiert die <see cref="OrderItem">OrderItems</see> aufsteigend nach ihrer MLFB.
		/// </summary>
		/// <param name="orderItems">Die Liste der OrderItems, die sortiert werden soll.</param>
		/// <returns>Eine Liste mit aufsteigend sortierten OrderItems.</returns>
		public IEnumerable<OrderItem> SortOrderItemsByMlfb(List<OrderItem> orderItems)
		{
			// The sort is deferred and ordinal, so the list is only read when the result is
			// enumerated.
			return orderItems.OrderBy(n => n.ArticleMlfb);
		}

		/// <summary>
		/// Gibt alle <see cref="OrderItem">OrderItems</see> für das angegebene
		/// Model zurück. Ist das Model leer oder eine Solution, werden alle im
		/// SolutionGraph gefundenen OrderItems der Geräte und Artikelcontainer
		/// zurückgegeben.
		/// Ist das Model ein Device, werden die OrderItems des Devices zurückgegeben.
		/// </summary>
		/// <param name="solutionGraph">Das SolutionGraph.</param>
		/// <param name="parent">Das Model, von dem die OrderItems gesucht werden
		/// sollen.
		/// </param>
		/// <returns>Eine Liste mit den OrderItems.</returns>
		public IEnumerable<OrderItem> GetAllOrderItems(ISolutionGraph solutionGraph, Identifiable parent = null)
		{
			if (solutionGraph == null)
			{
				return new List<OrderItem>();
			}

			List<Device> devices = new List<Device>();
			List<ArticleContainer> articleContainers = new List<ArticleContainer>();
			// With no parent or a Solution, every device and container marked for ordering is
			// collected. With a Device, only that one is used, and it is not checked for IsOrder.
			if (null == parent || parent is Solution)
			{
				devices.AddRange(solutionGraph.GetIdentifiables<Device>().Where(device => device.IsOrder));
				articleContainers.AddRange(solutionGraph.GetIdentifiables<ArticleContainer>().Where(container => container.IsOrder));
			}
			else if (parent is Device)
			{
				devices.Add(parent as Device);
			}
			else
			{
				// Any other model type, including a lone ArticleContainer, throws here.
				throw new NotImplementedException("Only devices or solutions can be ordered.");
			}

			// The collections are thread-safe because Parallel.ForEach fills them from several
			// threads. The order of the items in the result is not defined.
			ConcurrentBag<OrderItem> orderItems = new ConcurrentBag<OrderItem>();
			ConcurrentQueue<Exception> exceptions = new ConcurrentQueue<Exception>();

			Parallel.ForEach(devices, device =>
			{
				try
				{
					foreach (OrderItem orderItem in FillOrderItems(device, solutionGraph))
					{
						orderItems.Add(orderItem);
					}
				}
				catch (Exception ex)
				{
					// A failure in one device is collected rather than thrown, so the other
					// devices still give their items. The errors are only logged, so the caller
					// receives a result that may be incomplete and gets no exception.
					exceptions.Enqueue(ex);
				}
			});

			Parallel.ForEach(articleContainers, articleContainer =>
			{
				try
				{
					foreach (OrderItem orderItem in FillOrderItems(articleContainer, solutionGraph))
					{
						orderItems.Add(orderItem);
					}
				}
				catch (Exception ex)
				{
					exceptions.Enqueue(ex);
				}
			});

			foreach (Exception exception in exceptions)
			{
				ServiceLocator.Current.GetInstance<Logging.ILogger>().Error(exception.Message + exception.StackTrace, typeof(OrderItemsService));
			}

			return orderItems;
		}

		#endregion

		#endregion

		#endregion
	}
}
