/*
 * Static helpers that join rows, generic items or members into newline-separated text and put it
 * on the Windows Forms clipboard as Unicode text. Every overload ends in the string overload,
 * which does nothing for null or empty text. The command itself has undo off and an empty body.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.Base;
using LanveRel.InformationSharing.Documents;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Runtime.Base.Exceptions;

namespace LanveRel.InformationSharing.Commands
{
	[CommandSettingsAttribute(Key, CommandSettingsAttribute.RegisterIn.PackageManager, CommandSettingsAttribute.ClearMrbOnExecut.Yes)]
	public class CopyWidgetDataToClipboard : DocCommand
	{
		public const string Key = "Widget_CopyDataToClipboard";
		public CopyWidgetDataToClipboard(IContext document)
			: base(document)
		{
			SupportUndo = false;
		}
		public CopyWidgetDataToClipboard(IContext document, object[] args)
            : base(document, args)
		{
			SupportUndo = false;
		}

		/// <summary>
		/// Null or empty text returns before the clipboard is touched, so the existing clipboard
		/// contents stay as they are.
		/// </summary>
		public static void CopyCsvToClipboard(string csvdata)
		{
			if (string.IsNullOrEmpty(csvdata))
			{
				return;
			}

			Clipboard.SetData(DataFormats.UnicodeText, csvdata);
		}

		/// <summary>
		/// Rows are joined with Environment.NewLine and no trailing newline is added. For example,
		/// ["a","b"] becomes a, newline, b.
		/// </summary>
		public static void CopyCsvToClipboard(List<string> rows)
		{
			if (rows == null || rows.Count == 0)
				return;

			var sb = new StringBuilder();
			for (int i = 0; i < rows.Count; i++)
			{
				sb.Append(rows[i]);
				if (i < rows.Count - 1)
				{
					sb.Append(System.Environment.NewLine);
				}
			}

			CopyCsvToClipboard(sb.ToString());
		}

		/// <summary>
		/// Each item becomes one line through captionResolver. A null sequence or a null resolver
		/// returns early. An empty sequence gives an empty string, which the string overload then
		/// ignores.
		/// </summary>
		public static void CopyCsvToClipboard<T>(IEnumerable<T> members,
                                        GenericArgReturnCallback<T, string> captionResolver)
		{
			if (members == null || captionResolver == null)
				return;

			var isFirst = true;
			var sb = new StringBuilder();
			foreach (var member in members)
			{
				if (!isFirst)
				{
					sb.Append(System.Environment.NewLine);
				}
                sb.Append(captionResolver(member));
				isFirst = false;
			}

			CopyCsvToClipboard(sb.ToString());
		}

        /// <summary>
        /// Only items that cast to IMember contribute. isFirst turns true after the first caption,
        /// so a newline is placed before every later caption. If no item is an IMember, the text
        /// stays empty and nothing is copied.
        /// </summary>
        public static void CopyCsvToClipboard(IAssignableEnumerator members)
        {
            if ((object)members == null || members.Count == 0)
            {
                return;
            }

            IMember member;
            bool isFirst = false;
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < members.Count; i++)
            {
                member = (object)members[i] as IMember;
                if ((object)member != null)
                {
                    if (isFirst == true)
                    {
                        sb.Append(System.Environment.NewLine);
                    }
                    sb.Append( member.Caption);
                    isFirst = true;
                }
            }

            CopyCsvToClipboard(sb.ToString());
        }
  
        public override void ExecutionBody()
        {
        }

		public override object Clone()
		{
			return new CopyWidgetDataToClipboard(_document);
		}
	}
}
