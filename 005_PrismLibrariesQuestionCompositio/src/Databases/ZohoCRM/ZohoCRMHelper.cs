/*
 * Reads the records of one CRM module from a remote XML web service and hands them out one row at
 * a time as name-value pairs. The constructor fixes the login e-mail, key and module, and
 * GetRequestString turns them into the request address. GetHeaders, GetData and GetData(int) each
 * send a POST and parse the returned row elements. ReadNext drives paging: when the buffered rows
 * run out, it calls GetData for the next 2000-index window, converts the current row into
 * CurrentRow and advances. Because rows, currentRow, lastFetch and data are shared between these
 * calls, calling GetData(int) between ReadNext calls changes what ReadNext sees.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.IO;
using System.Net;
using System.Xml.Linq;
using System.Xml.XPath;


namespace Prism.Libraries.QuestionComposition.Databases.ZohoCRM
{
    class ZohoCRMHelper
    {
        /// <summary>
        /// Overwritten by the constructor's apikey argument.
        /// </summary>
        string apikey = "YOUR_ZOHO_API_KEY";
        string email;
        Modules module;

        XmlDataDocument dataDoc;
        /// <summary>
        /// Row elements from the latest response; ReadNext reads them by currentRow.
        /// </summary>
        List<XElement> rows;
        /// <summary>
        /// Index into rows of the next row ReadNext will convert.
        /// </summary>
        int currentRow = 0;
        /// <summary>
        /// Consulted only by GetHeaders, where any field name already present as a key is skipped.
        /// </summary>
        Dictionary<string, IList<string>> Data = new Dictionary<string, IList<string>>();
        List<KeyValuePair<string, string>> data;
        /// <summary>
        /// Start index of the next GetData window. It grows by 2000 after each non-empty fetch and
        /// returns to 0 after an empty one.
        /// </summary>
        int lastFetch = 0;

        public ZohoCRMHelper(string userEmail, string apikey, Modules module)
        {
            this.apikey = apikey;
            this.email = userEmail;
            this.module = module;
        }

        public bool ReadNext()
        {
            bool success = false;
            // Fetches again when nothing is buffered yet or every buffered row has been used, and
            // currentRow restarts at 0 for the new batch. Exceptions from the web request are not
            // caught and reach the caller.
            if (rows == null || rows.Count == 0 || currentRow >= rows.Count)
            {
                currentRow = 0;
                success = GetData();
                // An empty response ends the sequence. Because GetData has then set lastFetch to
                // 0, the next ReadNext starts again from index 0.
                if (!success || rows.Count == 0)
                    return false;
            }
            // Each descendant of the row is a field: its first attribute supplies the column name
            // and its text supplies the value.
            var fields = rows.ElementAt(currentRow).Descendants().ToList();
            data = new List<KeyValuePair<string, string>>();
            for (int i = 0; i < fields.Count; i++)
            {
                // Fields whose first attribute is MODIFIEDBY are left out of CurrentRow.
                if (!fields[i].FirstAttribute.Value.ToString().Equals("MODIFIEDBY"))
                {
                    KeyValuePair<string, string> temp = new KeyValuePair<string, string>(fields[i].FirstAttribute.Value.ToString(), fields[i].Value != null ? fields[i].Value.ToString() : string.Empty);
                    data.Add(temp);
                }
            }
            
            
            currentRow++;
            return true;
        }

        /// <summary>
        /// Pairs built by the last successful ReadNext. The list is null before the first one and
        /// is replaced, not cleared, on each call.
        /// </summary>
        internal List<KeyValuePair<string, string>> CurrentRow
        {
            get
            {
                return data;
            }
        }

        private string GetRequestString()
        {
            string baseUrl;
            // Each module maps to its own getAllRecords XML path; any value outside the enum falls
            // back to the Leads path.
            switch(module){
                case Modules.Accounts:
                    baseUrl = "https://crm.zoho.com/crm/private/xml/Accounts/getAllRecords";
                    break;
                case Modules.Campaigns:
                    baseUrl = "https://crm.zoho.com/crm/private/xml/Campaigns/getAllRecords";
                    break;
                case Modules.Cases:
                    baseUrl = "https://crm.zoho.com/crm/private/xml/Cases/getAllRecords";
                    break;
                case Modules.Contacts:
                    baseUrl = "https://crm.zoho.com/crm/private/xml/Contacts/getAllRecords";
                    break;
                case Modules.Events:
                    baseUrl = "https://crm.zoho.com/crm/private/xml/Events/getAllRecords";
                    break;
                case Modules.Invoices:
                    baseUrl = "https://crm.zoho.com/crm/private/xml/Invoices/getAllRecords";
                    break;
                case Modules.Leads:
                    baseUrl = "https://crm.zoho.com/crm/private/xml/Leads/getAllRecords";
                    break;
                case Modules.Potentials:
                    baseUrl = "https://crm.zoho.com/crm/private/xml/Potentials/getAllRecords";
                    break;
                case Modules.Price_Books:
                    baseUrl = "https://crm.zoho.com/crm/private/xml/Price_Books/getAllRecords";
                    break;
                case Modules.Products:
                    baseUrl = "https://crm.zoho.com/crm/private/xml/Products/getAllRecords";
                    break;
                case Modules.Purchase_Orders:
                    baseUrl = "https://crm.zoho.com/crm/private/xml/Purchase_Orders/getAllRecords";
                    break;
                case Modules.Quotes:
                    baseUrl = "https://crm.zoho.com/crm/private/xml/Quotes/getAllRecords";
                    break;
                case Modules.Sales_Orders:
                    baseUrl = "https://crm.zoho.com/crm/private/xml/Sales_Orders/getAllRecords";
                    break;
                case Modules.Solutions:
                    baseUrl = "https://crm.zoho.com/crm/private/xml/Solutions/getAllRecords";
                    break;
                case Modules.Tasks:
                    baseUrl = "https://crm.zoho.com/crm/private/xml/Tasks/getAllRecords";
                    break;
                case Modules.Vendors:
                    baseUrl = "https://crm.zoho.com/crm/private/xml/Vendors/getAllRecords";
                    break;
                default:
                    baseUrl = "https://crm.zoho.com/crm/private/xml/Leads/getAllRecords";
                    break;
            }
            // The login e-mail and key are sent as escaped query parameters, with null treated as
            // an empty string.
            return baseUrl + "?loginName=" + Uri.EscapeDataString(email ?? string.Empty) + "&apikey=" + Uri.EscapeDataString(apikey ?? string.Empty);
        }


        internal List<string> GetHeaders()
        {
            Stream localStream = null;
            Stream webStream = null;
            TextReader tr = null;
            List<string> headers = new List<string>();
            try
            {
                string fullUrlPath = GetRequestString();
                // Asks only for the window 0-1, which is enough to learn field names without
                // downloading the whole module.
                fullUrlPath += "&fromIndex=0&toIndex=1";

                // The request is a POST with all parameters in the query string and no body
                // written.
                HttpWebRequest webReq = (HttpWebRequest)WebRequest.Create(fullUrlPath);
                webReq.Method = "POST";
                webReq.ContentType = "application/x-www-form-urlencoded";
                HttpWebResponse webResp = (HttpWebResponse)webReq.GetResponse();
                webStream = webResp.GetResponseStream();
                tr = new StreamReader(webStream);
                XDocument doc = XDocument.Load(tr);
                var rows = doc.Descendants("row").ToList();
                foreach (var row in rows)
                {
                    var fields = row.Descendants().ToList();
                    foreach (var field in fields)
                    {
                        // Adds every field's first attribute value that is not already a key in
                        // Data, in document order, so a name found in several rows is added once
                        // for each of them.
                        if (!Data.ContainsKey(field.FirstAttribute.Value))
                        {
                            headers.Add(field.FirstAttribute.Value);
                        }
                    }
                }
                return headers;
            }
            finally
            {
                // Closes the reader and then the response stream, whether parsing succeeded or
                // threw.
                if (localStream != null)
                    localStream.Close();
                if (tr != null)
                    tr.Close();
                if (webStream != null)
                    webStream.Close();
            }
            
        }

        internal bool GetData()
        {
            Stream localStream = null;
            Stream webStream = null;
            TextReader tr = null;
            try
            {
                string fullUrlPath = GetRequestString();
                // The window runs from lastFetch to lastFetch + 2000, so the first call asks for
                // 0-2000 and the next for 2000-4000.
                fullUrlPath += "&fromIndex=" + lastFetch.ToString() + "&toIndex=" + (lastFetch + 2000).ToString();

                HttpWebRequest webReq = (HttpWebRequest)WebRequest.Create(fullUrlPath);
                webReq.Method = "POST";
                webReq.ContentType = "application/x-www-form-urlencoded";
                HttpWebResponse webResp = (HttpWebResponse)webReq.GetResponse();
                webStream = webResp.GetResponseStream();
                tr = new StreamReader(webStream);
                XDocument doc = XDocument.Load(tr);
                // rows is replaced by this response even when it holds no rows, which ReadNext
                // relies on for its Count test.
                rows = doc.Descendants("row").ToList();

                if (doc.Descendants("row") != null && doc.Descendants("row").ToList().Count > 0)
                {
                    rows = doc.Descendants("row").ToList();
                    lastFetch += 2000;
                    return true;
                }
                else
                {
                    lastFetch = 0;
                    return false;
                }

            }
            finally
            {
                if (localStream != null)
                    localStream.Close();
                if (tr != null)
                    tr.Close();
                if (webStream != null)
                    webStream.Close();
            }
        }
        
        /// <summary>
        /// Fetches the first rowsToBring records (window 0 to rowsToBring) into rows without
        /// touching lastFetch or currentRow, and returns whether any row came back.
        /// </summary>
        internal bool GetData(int rowsToBring)
        {
            Stream localStream = null;
            Stream webStream = null;
            TextReader tr = null;
            try
            {
                string fullUrlPath = GetRequestString();
                fullUrlPath += "&fromIndex=0" + "&toIndex=" + rowsToBring;

                HttpWebRequest webReq = (HttpWebRequest)WebRequest.Create(fullUrlPath);
                webReq.Method = "POST";
                webReq.ContentType = "application/x-www-form-urlencoded";
                HttpWebResponse webResp = (HttpWebResponse)webReq.GetResponse();
                webStream = webResp.GetResponseStream();
                tr = new StreamReader(webStream);
                XDocument doc = XDocument.Load(tr);
                rows = doc.Descendants("row").ToList();

                if (doc.Descendants("row") != null && doc.Descendants("row").ToList().Count > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            finally
            {
                if (localStream != null)
                    localStream.Close();
                if (tr != null)
                    tr.Close();
                if (webStream != null)
                    webStream.Close();
            }
        }


        /// <summary>
        /// Declared in the same order as the names ZohoCRMServer.GetDatabaseNames lists. Leads is
        /// first, so default(Modules) is Leads.
        /// </summary>
        internal enum Modules
        {
            Leads,
            Accounts,
            Contacts,
            Potentials,
            Campaigns,
            Tasks,
            Events,
            Cases,
            Solutions,
            Products,
            Price_Books,
            Quotes,
            Vendors,
            Purchase_Orders,
            Sales_Orders,
            Invoices,
        }

        /// <summary>
        /// Spaces become underscores so that display names such as "Price Books" match enum names.
        /// The comparison is case-sensitive, and any unmatched name yields Leads. A null name
        /// throws NullReferenceException at Replace.
        /// </summary>
        internal static Modules GetModule(string tableName)
        {
            tableName = tableName.Replace(' ', '_');
            if (tableName == Modules.Accounts.ToString())
                return Modules.Accounts;
            else if (tableName == Modules.Campaigns.ToString())
                return Modules.Campaigns;
            else if (tableName == Modules.Cases.ToString())
                return Modules.Cases;
            else if (tableName == Modules.Contacts.ToString())
                return Modules.Contacts;
            else if (tableName == Modules.Events.ToString())
                return Modules.Events;
            else if (tableName == Modules.Invoices.ToString())
                return Modules.Invoices;
            else if (tableName == Modules.Leads.ToString())
                return Modules.Leads;
            else if (tableName == Modules.Potentials.ToString())
                return Modules.Potentials;
            else if (tableName == Modules.Price_Books.ToString())
                return Modules.Price_Books;
            else if (tableName == Modules.Products.ToString())
                return Modules.Products;
            else if (tableName == Modules.Purchase_Orders.ToString())
                return Modules.Purchase_Orders;
            else if (tableName == Modules.Quotes.ToString())
                return Modules.Quotes;
            else if (tableName == Modules.Sales_Orders.ToString())
                return Modules.Sales_Orders;
            else if (tableName == Modules.Solutions.ToString())
                return Modules.Solutions;
            else if (tableName == Modules.Tasks.ToString())
                return Modules.Tasks;
            else if (tableName == Modules.Vendors.ToString())
                return Modules.Vendors;
            else
                return Modules.Leads;
        }
    }
}
