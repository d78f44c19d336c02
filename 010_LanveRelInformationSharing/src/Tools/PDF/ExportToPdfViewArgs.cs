/*
 * Collects the settings for exporting a PrismDocument to PDF: target file name, page lists, page
 * selection and resolution. The constructor derives the file name and fills both page lists from
 * the document's children. The setters then let a caller change the name, page list, selection and
 * resolution.
 */
using System;
using System.Collections.Generic;
using LanveRel.InformationSharing.Documents;
using System.IO;

namespace LanveRel.InformationSharing.Tools.PDF
{
    public class ExportToPdfViewArgs
    {
        private PrismDocument _document;
        private List<PageDocument> _allPages;
        private List<PageDocument> _nonEmptyPages;        
        private string _fileName = string.Empty;
        /// <summary>
        /// Null until a caller sets it.
        /// </summary>
        private List<PageDocument> _selectedPages;        
        /// <summary>
        /// Defaults to 96 until a caller sets it.
        /// </summary>
        private int _resolution = 96;

        public ExportToPdfViewArgs(PrismDocument document, bool isQuestionsSupported)
        {
            _document = document;

            // An unsaved document goes to the user's Personal folder as "<Title>.pdf". A saved one
            // keeps its path with the last two characters replaced by "df", so "report.pxx"
            // becomes "report.pdf".
            if (string.IsNullOrEmpty(_document.FullPath))
                _fileName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), string.Format("{0}.pdf", _document.Title));
            else
                _fileName = _document.FullPath.Remove(_document.FullPath.Length - 2) + "df";

            _allPages = new List<PageDocument>();
            _nonEmptyPages = new List<PageDocument>();

            if (_document != null)
            {
                for (int i = 0; i < _document.Children.Count; i++)
                {
                    // Questions are included only when isQuestionsSupported is true. Each
                    // remaining child is added through an "as" cast, so a child that is not a
                    // PageDocument adds null.
                    if (isQuestionsSupported ||
                        !(_document.Children[i] is QuestionDocument))
                        _allPages.Add(_document.Children[i] as PageDocument);
                }

                // The second pass applies the same filter and keeps only pages with at least one
                // child.
                for (int i = 0; i < _document.Children.Count; i++)
                {
                    if (isQuestionsSupported ||
                        !(_document.Children[i] is QuestionDocument))
                    {
                        if ((_document.Children[i] as PageDocument).Children.Count != 0)
                        {
                            _nonEmptyPages.Add(_document.Children[i] as PageDocument);
                        }
                    }
                }
            }
        }

        public PrismDocument Document
        {
            get { return _document; }
        }

        public List<PageDocument> AllPages
        {
            get { return _allPages; }
            set { _allPages = value; }
        }

        public String FileName
        {
            get { return _fileName; }
            set { _fileName = value; }
        }

        public List<PageDocument> NonEmptyPages
        {
            get { return _nonEmptyPages; }
        }

        public List<PageDocument> SelectedPages
        {
            get { return _selectedPages; }
            set { _selectedPages = value; }
        }

        public int Resolution
        {
            get { return _resolution; }
            set { _resolution = value; }
        }


    }
}
