/*
 * Shows a message dialog with a "do not ask me again" checkbox and remembers that choice per
 * unique key in an XML text resource that is read and written through ResourcesService. The
 * constructor creates the resource, holding an entry for its own key, only when the resource does
 * not exist yet. AlreadyCheckedInRepository reports the stored flag and appends a False entry when
 * the key has none. The OK handler sets an existing entry to True, and it only updates entries it
 * finds, so the key's entry must already exist, from the constructor or from
 * AlreadyCheckedInRepository, for the choice to be saved.
 */
using System;
using System.Xml;
using System.Windows.Forms;
using Prism.Runtime.Base;
using Prism.Runtime.Common;

namespace LanveRel.InformationSharing.Dialogs
{
	/// <summary>
	/// Summary description for MessageCheckBox.
	/// </summary>
	public partial class MessageCheckBox : System.Windows.Forms.Form
	{
		const string REPOSITORY_FILE = "MessagesCheckBoxes";
		const string ELEMENTS_NAME = "CheckBoxMessages";
		const string ELEMENT_NAME = "CheckBoxMessage";
		/// <summary>
		/// Used as an XML attribute name, so it must be a valid XML name; entries are matched on
		/// the name of their first attribute.
		/// </summary>
		string oUniqueKey;		

		public MessageCheckBox(string uniqueKey, string message, string title)
		{
			InitializeComponent();

			oUniqueKey = uniqueKey;

			// Message
			MessageLabel.Text = message;

            // Title
            if (title != null)
                this.Text = title;
            else
                this.Text = "";

			//if not exist the xmldocument on repository XmlDocument repository
			if (!ResourcesService.Contains(REPOSITORY_FILE))
			{
				// Builds the starting layout: a root element named after the resource, one
				// CheckBoxMessages element, and one CheckBoxMessage child whose single attribute
				// is the key with the value "False".
				XmlDocument repository = new XmlDocument();
				XmlNode repositoryElement = repository.CreateElement(REPOSITORY_FILE);
				repository.AppendChild(repositoryElement);
				XmlElement elementsElement = repository.CreateElement(ELEMENTS_NAME);
				repositoryElement.AppendChild(elementsElement);
				XmlElement elementElement = repository.CreateElement(ELEMENT_NAME);
				elementsElement.AppendChild(elementElement);	
				elementElement.SetAttribute(oUniqueKey, bool.FalseString);

				// FirstChild is the root element, so the stored text is the element tree without
				// any XML declaration.
				ResourcesService.WriteText(REPOSITORY_FILE, repository.FirstChild.OuterXml);
			}

            for (int i = 0; i < this.Controls.Count; i++)
                VisualStylesPainter.SetVisualStyleSupport(this.Controls[i], true);
		}		


		//*******************************INTERFACE***********************************

		private void OkButton_Click(object sender, System.EventArgs e)
		{
			// An unchecked box saves nothing, so a later AlreadyCheckedInRepository still returns
			// false for this key.
			if(this.DontShowAgainCheckBox.Checked)
			{
				//xmldocument on repository XmlDocument repository
				string content = ResourcesService.ReadText(REPOSITORY_FILE);
				
				XmlDocument repository = new XmlDocument();
				repository.LoadXml(content);
				
				XmlElement elementsElement = (XmlElement)repository.GetElementsByTagName(ELEMENTS_NAME)[0];
				for (int i=0; i<elementsElement.ChildNodes.Count;i++)
				{						
					// Only each entry's first attribute is compared; the first match is updated,
					// saved, and ends the search.
					if (elementsElement.ChildNodes[i].Attributes[0].Name.Equals(oUniqueKey))
					{
						elementsElement.ChildNodes[i].Attributes[0].Value = bool.TrueString;

						ResourcesService.WriteText(REPOSITORY_FILE, repository.FirstChild.OuterXml);

						return;
					}
				}
			}
		}

		public bool AlreadyCheckedInRepository()
		{
			//xmldocument on repository XmlDocument repository
			string content = ResourcesService.ReadText(REPOSITORY_FILE);
			// A missing or empty resource counts as not checked, and nothing is written.
			if (string.IsNullOrEmpty(content)) return false;

			XmlDocument repository = new XmlDocument();
			repository.LoadXml(content);

			XmlElement elementsElement = (XmlElement)repository.GetElementsByTagName(ELEMENTS_NAME)[0];
			for (int i=0; i<elementsElement.ChildNodes.Count;i++)
			{						
				if (elementsElement.ChildNodes[i].Attributes[0].Name.Equals(oUniqueKey))
				{					
					// bool.Parse accepts "True" or "False" in any letter case; any other stored
					// text throws a FormatException.
					if(bool.Parse(elementsElement.ChildNodes[i].Attributes[0].Value))
												
						return true;
					else
						return false;
				}
			}

			//if not exist the key Attribute on xml then create a new one
			XmlElement elementElement = repository.CreateElement(ELEMENT_NAME);
			// For an unknown key, a False entry is appended and saved so that a later OK click can
			// find and update it.
			elementsElement.AppendChild(elementElement);	
			elementElement.SetAttribute(oUniqueKey, bool.FalseString);

			ResourcesService.WriteText(REPOSITORY_FILE, repository.FirstChild.OuterXml);

			return false;
		}

        private void MessageCheckBox_Load(object sender, EventArgs e)
        {

        }
	}
}
