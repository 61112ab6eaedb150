/*
 * Answers a request for chart data with a small HTML fragment. The table name comes from tbl, the
 * chart id from qid and the connection string from the session. The query runs through OLE DB, and
 * on success a form holding two table cells, TD1 and TD2, is written to the response.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.OleDb;

namespace IntranetAdmin
{
	/// <summary>
	/// Summary description for db_getChartValues.
	/// </summary>
	public class db_getChartValues : System.Web.UI.Page
	{
		private void Page_Load(object sender, System.EventArgs e)
		{
            string sTable = Request["tbl"];
            // A table name cannot be a parameter, so it is spliced into the SQL; the pattern
            // allows only letters, digits and underscore, and a missing or other name ends the
            // request with an empty response.
            if (sTable == null || !System.Text.RegularExpressions.Regex.IsMatch(sTable, "^[A-Za-z0-9_]+$"))
                return;

            string sQuery;
            sQuery = "";
            // OLE DB uses positional ? placeholders, so the one parameter added below supplies the
            // ChartID value.
            sQuery = "select chartid,chartname,label,pievalue from " + sTable + " where ChartID = ?";

            OleDbConnection myConnection = new OleDbConnection();
            OleDbCommand myCommand = new OleDbCommand();
            OleDbDataReader myReader;
            // Each ~ in the stored string is turned into a backslash before use.
            string sConnection = Session["ConnString"].ToString().Replace("~","\\");

            myConnection.ConnectionString = sConnection;

            // Any exception from opening onward is caught and dropped, so the client gets whatever
            // was written before it.
            try
            {
                myConnection.Open();
                myCommand.Connection = myConnection;
                myCommand.CommandText = sQuery;
                myCommand.Parameters.AddWithValue("?", Request["qid"]);
                myReader = myCommand.ExecuteReader(CommandBehavior.CloseConnection);

                myReader.Read();

                Response.Write("<form id=frm><table><tr>");
                Response.Write("<td id=TD1>");
                Response.Write("abc");
                Response.Write("</td>");
                Response.Write("<td id=TD2>");
                Response.Write("123");
                Response.Write("</td>");
                Response.Write("</tr>");
                Response.Write("</table></form>");

                myReader.Close();
                myConnection.Close();
            }
            catch (Exception)
            {
            }
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
