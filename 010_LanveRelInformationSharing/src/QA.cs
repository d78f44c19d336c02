/*
 * Static helpers that find documents by title and bring them into focus. GetPrismDocument scans
 * every environment's document table for a top-level document. GetPageDocument and
 * GetElementDocument narrow that result one level at a time, first to a page child and then to an
 * element child, and return null as soon as a level is missing. The activation methods reuse these
 * lookups. They activate the owning environment, then the root document, then run
 * SetChildrenInContext commands from the document down to the page and from the page down to the
 * element.
 */
using System;

using LanveRel.InformationSharing.Documents;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.Base;
using Prism.Runtime.AES.Tools;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.AES.Commands;

namespace LanveRel.InformationSharing
{
	public static class QA
	{
		/// <summary>
		/// Returns the first match in environment order and then in table-index order. Table
		/// entries that are not a PrismDocument are skipped. Returns null when nothing matches, and
		/// a null or empty title is rejected before any search starts.
		/// </summary>
		public static PrismDocument GetPrismDocument(string documentTitle, bool ignoreCase)
		{
			Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNullOrEmpty(documentTitle,"documentTitle");

			// Ordinal is the default. With ignoreCase, "Sales" and "SALES" both match, still
			// without culture-specific rules.
			StringComparison stringComparison = StringComparison.Ordinal;
			if (ignoreCase)
				stringComparison = StringComparison.OrdinalIgnoreCase;

			foreach (Prism.Runtime.AES.Host.Environment environment in ApplicationInstance.Instance.Environments)
			{
				for (int j = 0; j < environment.RDT.EnvironmentDocsCount; j++)
				{
					PrismDocument doc = environment.RDT.GetEnvironmentDocument(j) as PrismDocument;
					if (doc != null)
						if (doc.Title.Equals(documentTitle, stringComparison))
							return doc;
				}
			}

			return null;
		}

		public static PageDocument GetPageDocument(string documentTitle, string pageTitle, bool ignoreCase)
		{
			Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNullOrEmpty(documentTitle,"documentTitle");
			Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNullOrEmpty(pageTitle,"pageTitle");
			
			PrismDocument document = GetPrismDocument(documentTitle, ignoreCase);

			// A missing document returns null at once, so the child search never runs on a null
			// parent.
			if (document == null)
				return null;

			// The as cast gives null both when no child has the title and when the matching child
			// is not a PageDocument.
			return Prism.Runtime.AES.Tools.Documents.GetFirstChildByTitle(document, pageTitle, ignoreCase) as PageDocument;
		}

		public static ElementDocument GetElementDocument(string documentTitle, string pageTitle, string elementTitle, bool ignoreCase)
		{
			Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNullOrEmpty(documentTitle,"documentTitle");
			Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNullOrEmpty(pageTitle,"pageTitle");

			PageDocument document = GetPageDocument(documentTitle, pageTitle, ignoreCase);

			if (document == null)
				return null;

			ElementDocument element = Prism.Runtime.AES.Tools.Documents.GetFirstChildByTitle(document, elementTitle, ignoreCase) as ElementDocument;
			return element;
		}

		/// <summary>
		/// This function give you the amount of widgets in a give sheet
		/// </summary>
		/// <param name="documentTitle"></param>
		/// <param name="pageTitle"></param>
		/// <returns></returns>
		public static int CountWidgetsInSheet(string documentTitle, string pageTitle)
		{
			// Counts every child of the page, whatever its type, with the title lookup ignoring
			// case.
			PageDocument pageDocument = GetPageDocument(documentTitle, pageTitle, true);
			return pageDocument.Children.Count;
		}

		public static int CountSheetsInDocument(string documentTitle)
		{
			PrismDocument document = GetPrismDocument(documentTitle, true);
			return document.Children.Count;
		}

		/// <summary>
		/// Function gets first pivot widget in a sheet and activates it
		/// </summary>
		/// <param name="documentTitle"></param>
		/// <param name="pageTitle"></param>
		/// <returns></returns>
		public static bool ActivateFirstPivotWidget(string documentTitle, string pageTitle)
		{
			PageDocument pageDocument = GetPageDocument(documentTitle, pageTitle, true);
			string xtitle = "";

			// Children are checked in order, and the first PivotDocument's title goes to
			// ActivateElement. That method finds the element again by title, ignoring case.
			for (int i = 0; i < pageDocument.Children.Count; i++)
			{
				if (pageDocument.Children[i] is PivotDocument)
				{
					xtitle = pageDocument.Children[i].Title;
					ActivateElement(documentTitle, pageTitle, xtitle, true);
					break;
				}
			}

			return true;
		}

		/// <summary>
		/// Function gets first chart widget in a sheet and activates it
		/// </summary>
		public static bool ActivateFirstChartWidget(string documentTitle, string pageTitle)
		{
			PageDocument pageDocument = GetPageDocument(documentTitle, pageTitle, true);
			string xtitle = "";
			
			// Same scan as for pivots, but it matches the first ChartDocument.
			for (int i = 0; i < pageDocument.Children.Count; i++)
			{
				if (pageDocument.Children[i] is ChartDocument)
				{
					xtitle = pageDocument.Children[i].Title;
					ActivateElement(documentTitle, pageTitle, xtitle, true);
					break;
				}
			}

			return true;
		}

		public static bool ActivateFirstComboWidget(string documentTitle, string pageTitle)
		{ 
			PageDocument pageDocument = GetPageDocument(documentTitle, pageTitle, true);
			string xtitle = "";
			
			// Only the first MembersComboBoxDocument found is activated.
			for (int i = 0; i < pageDocument.Children.Count; i++)
			{
				if (pageDocument.Children[i] is MembersComboBoxDocument)
				{
					xtitle = pageDocument.Children[i].Title;
					ActivateElement(documentTitle, pageTitle, xtitle, true);
					break;
				}
			}

			return true;
		}

		public static bool ActivatePrismDocument(string documentTitle, bool ignoreCase)
		{
			PrismDocument prismDocument = QA.GetPrismDocument(documentTitle, ignoreCase);
			if (prismDocument == null)
				return false;

			// The environment is activated first, then the document within it.
			prismDocument.GetEnvironment().Activate();
			prismDocument.Activate();

			return true;
		}

		public static bool ActivatePage(string documentTitle, string pageTitle, bool ignoreCase)
		{
			Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNullOrEmpty(documentTitle,"documentTitle");
			Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNullOrEmpty(pageTitle,"pageTitle");

			PageDocument pageDocument = QA.GetPageDocument(documentTitle, pageTitle, ignoreCase);
			if (pageDocument == null)
				return false;

			pageDocument.GetEnvironment().Activate();
			// The page's parent is taken as the document. SetChildrenInContext on that document,
			// given the page's DID, puts the page in its context.
			PrismDocument prismDocument = pageDocument.Parent as PrismDocument;
			prismDocument.Activate();
			(prismDocument.CreateContextCommand("SetChildrenInContext") as SetChildrenInContextCommand).ExecuteWithIds(pageDocument.DID);
			return true;
		}

		public static string ActivateElementByIndex(string documentTitle, string pageTitle, int elementIndex, bool ignoreCase)
		{
			Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNullOrEmpty(documentTitle,"documentTitle");
			Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNullOrEmpty(pageTitle,"pageTitle");
			
			PageDocument pageDocument = GetPageDocument(documentTitle, pageTitle, ignoreCase);
		
			// Finds the page's first child by elementIndex in its title. A miss returns the
			// "indexNotFound" marker rather than throwing.
			ElementDocument element = Prism.Runtime.AES.Tools.Documents.GetFirstChildByIndexInTitle(pageDocument, elementIndex, ignoreCase) as ElementDocument;
			if (element == null)
				return "indexNotFound";
			element.GetEnvironment().Activate();
			element.Root.Activate();
			PageDocument page = element.Parent as PageDocument;
			((SetChildrenInContextCommand)(page.Parent as IContext).CreateContextCommand("SetChildrenInContext")).
				ExecuteWithIds(page.DID);
			((SetChildrenInContextCommand)(page as IContext).CreateContextCommand("SetChildrenInContext")).
				ExecuteWithIds(  element.DID);

			// Returns the part of the title after the first hyphen, so "3-Revenue" gives
			// "Revenue". With no hyphen, IndexOf gives -1 and Substring(0) returns the whole
			// title.
			int from = element.Title.IndexOf("-");
			string tTitle = element.Title.Substring(from + 1);
			return tTitle;
		}

		public static bool ActivateElement(string documentTitle, string pageTitle, string elementTitle, bool ignoreCase)
		{
			Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNullOrEmpty(documentTitle,"documentTitle");
			Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNullOrEmpty(pageTitle,"pageTitle");
			Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNullOrEmpty(elementTitle,"elementTitle");

			// Returns false when the document, the page or the element is missing.
			ElementDocument element = QA.GetElementDocument(documentTitle, pageTitle, elementTitle, ignoreCase);
			
			if (element == null)
				return false;

			element.GetEnvironment().Activate();
			element.Root.Activate();
			// Two context steps run outer first. The document gets the page in context, then the
			// page gets the element, in the same sequence as ActivateElementByIndex.
			PageDocument page = element.Parent as PageDocument;
			((SetChildrenInContextCommand)(page.Parent as IContext).CreateContextCommand("SetChildrenInContext")).
				ExecuteWithIds(page.DID);
			((SetChildrenInContextCommand)(page as IContext).CreateContextCommand("SetChildrenInContext")).
				ExecuteWithIds(element.DID);

			return true;
		}
	}
}
