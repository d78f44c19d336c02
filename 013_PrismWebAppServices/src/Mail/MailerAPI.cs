/*
 * Defines the data types exchanged with the MailerAPI service. ApiResult wraps either an HTTP
 * response or the exception raised while calling it. AudienceMemberCollection flattens members
 * with differing attribute sets into one DataTable for bulk import, and AudienceList parses the
 * service's XML list of audiences.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Mail;
using System.IO;
using System.Data;
using System.Xml;
using System.Web.UI.WebControls;
using Prism.Runtime.Base.Exceptions;
using System.Web;

namespace Prism.Web.AppServices.Mail
{
	#region API Exceptions

	/// <summary>
	/// StatusCode stays HttpStatusCode.Unused unless the constructor receives a status code or an
	/// ApiResult.
	/// </summary>
	public class ApiException : Exception
	{
		private HttpStatusCode statusCode = HttpStatusCode.Unused;
		public ApiException(string message, HttpStatusCode statusCode) : base(message) { this.statusCode = statusCode; }
		public ApiException(string message, Exception innerException) : base(message, innerException) { }
		public ApiException(Exception innerException) : base(innerException.Message, innerException) { }
		public ApiException(ApiResult result) : base(result.ResultBody, result.Exception) { statusCode = result.StatusCode; }
		public HttpStatusCode StatusCode { get { return statusCode; } }
	}

	#endregion
	#region API Classes

	public class ApiResult
	{
		private string resultBody;
		private Exception exception;
		private HttpStatusCode statusCode = HttpStatusCode.Unused;

		/// <summary>
		/// Reads the whole response body at once. The response itself is not disposed here.
		/// </summary>
		public ApiResult(HttpWebResponse response)
		{
			statusCode = response.StatusCode;
			using (StreamReader reader = new StreamReader(response.GetResponseStream()))
				resultBody = reader.ReadToEnd();
		}

		public ApiResult(Exception exception)
		{
			this.exception = exception;
		}

		public bool IsSuccess { get { return !IsError; } }
		/// <summary>
		/// A success requires exactly 200 OK and no exception. A 201 Created, or any result built
		/// from an exception (status left Unused), counts as an error.
		/// </summary>
		public bool IsError
		{
			get { return statusCode != HttpStatusCode.OK || exception != null; }
		}
		public bool IsException { get { return exception != null; } }
		public HttpStatusCode StatusCode { get { return statusCode; } }
		/// <summary>
		/// Falls back to the exception message when no body was read.
		/// </summary>
		public string ResultBody { get { return resultBody != null ? resultBody : exception != null ? exception.Message : resultBody; } }
		public Exception Exception { get { return exception; } }
	}

	[Serializable]
	public class AudienceList
	{
		private MailerAPI Mailer;
		[System.Xml.Serialization.XmlAttribute("name")]
		public string Name { get; set; }
		[System.Xml.Serialization.XmlAttribute("id")]
		public string ID { get; set; }
		private void _init()
		{

			this.Name = string.Empty;
			this.ID = string.Empty;
		}
		public AudienceList()
		{
			this._init();
		}
		public AudienceList(MailerAPI mailer)
		{
			this.Mailer = mailer;
			this._init();
		}
		public static bool Create(MailerAPI mailer, string ListName)
		{
			ApiResult result = mailer.AudienceListAdd(ListName);
			return result.IsSuccess;
		}
		/// <summary>
		/// Expects a root element named "lists" whose every child carries "id" and "name"
		/// attributes. Any other root yields an empty list.
		/// </summary>
		public static List<AudienceList> GetLists(MailerAPI mailer)
		{
			List<AudienceList> lists = new List<AudienceList>();
			try
			{
				XmlDocument res = mailer.AudienceLists();
				if (res.DocumentElement != null && res.DocumentElement.Name == "lists")
				{
					foreach (XmlNode node in res.DocumentElement.ChildNodes)
					{
						AudienceList list = new AudienceList();
						list.ID = node.Attributes["id"].Value;
						list.Name = node.Attributes["name"].Value;
						lists.Add(list);
					}
				}
			}
			catch (Exception ex)
			{
				// Any failure, including a child without those attributes, is rethrown as a
				// generic exception that carries the original message in parentheses.
				throw new Exception("Failed to retrieve audience lists. (" + ex.Message + ")");
			}

			return lists;
		}
	}
	/// <summary>
	/// Holds arbitrary named attributes, with "email" always present from construction. The indexer
	/// returns null for unknown names, and setting a name adds it or replaces its value.
	/// </summary>
	public class AudienceMember
	{
		private Dictionary<string, string> attributes = new Dictionary<string, string>();
		public AudienceMember(string email)
		{
			if (email == null)
				throw new ArgumentNullException("email");

			attributes.Add("email", email);
		}
		public string this[string index]
		{
			get
			{
				if (!attributes.ContainsKey(index))
					return null;
				return attributes[index];
			}
			set
			{
				if (attributes.ContainsKey(index))
					attributes[index] = value;
				else
					attributes.Add(index, value);
			}
		}
		protected internal List<string> ColumnNames()
		{
			List<string> names = new List<string>();
			foreach (string name in attributes.Keys)
				names.Add(name);
			return names;
		}
		/// <summary>
		/// The row is created from the table's schema but not added to it. Columns this member
		/// lacks receive the indexer's null.
		/// </summary>
		protected internal DataRow ToDataRow(DataTable table)
		{
			DataRow row = table.NewRow();
			foreach (DataColumn column in table.Columns)
				row[column.ColumnName] = this[column.ColumnName];

			return row;
		}
	}
	public class AudienceMemberCollection : List<AudienceMember>
	{
		/// <summary>
		/// The table is disposed once AudienceImport returns, so the import must finish using it
		/// within the call.
		/// </summary>
		public ApiResult Import(MailerAPI api)
		{
			using (DataTable table = this.ToDataTable())
			{
				return api.AudienceImport(table);
			}
		}
		public ApiResult Import(MailerAPI api, string listName)
		{
			using (DataTable table = this.ToDataTable())
			{
				return api.AudienceImport(table, listName);
			}
		}
		private DataTable ToDataTable()
		{
			return this.ToDataTable(this.UniqueColumnNames());
		}
		private DataTable ToDataTable(List<string> columns)
		{
			DataTable table = new DataTable("AudienceMembers");

			foreach (string column in columns)
				table.Columns.Add(column);

			foreach (AudienceMember member in this)
				table.Rows.Add(member.ToDataRow(table));

			return table;
		}
		/// <summary>
		/// Builds the union of attribute names in first-seen order. Members {email, name} and
		/// {email, city} give columns email, name, city.
		/// </summary>
		private List<string> UniqueColumnNames()
		{
			List<string> columns = new List<string>();
			foreach (AudienceMember member in this)
				foreach (string columnName in member.ColumnNames())
					if (!columns.Contains(columnName))
						columns.Add(columnName);

			return columns;
		}

	}

	#endregion

}
