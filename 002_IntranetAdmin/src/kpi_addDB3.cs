/*
 * Shows the rows of the table named in the tableName query parameter as an HTML grid with one
 * radio button per row, and sends the KPIID of the chosen row on to the KPI edit or add page. The
 * table is read over the OLE DB connection string in Session["connstring"] and must have KPIID,
 * KPIDesc and KPIValue columns. When the query fails, the user is sent to a help page, or back one
 * page when SELECT permission is missing. A radio's click copies its row's KPIID into the hidden
 * hdnRowID field, which Next reads on postback.
 */
namespace IntranetAdmin
{
	using System;
	using System.Data;
	using System.Data.SqlClient;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

	/// <summary>
	///		Summary description for kpi_addDB3.
	/// </summary>
	public class kpi_addDB3 : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Button cmdCancel;
		protected System.Web.UI.WebControls.DataGrid dg;
		protected System.Web.UI.WebControls.Literal Favorites;
		protected System.Web.UI.WebControls.ImageButton cmdNext;
		protected System.Web.UI.WebControls.TextBox test1;
		protected System.Web.UI.WebControls.ImageButton cmdPrev;
		/// <summary>
		/// Filled only in the browser, by the radio buttons' onclick handlers; it holds the KPIID
		/// of the last row clicked.
		/// </summary>
		protected System.Web.UI.HtmlControls.HtmlInputText hdnRowID;
		protected System.Web.UI.WebControls.Label lblKPIName;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// Put user code to initialize the page here
			if(!IsPostBack)
			{
					lblKPIName.Text = Session["name"].ToString();
					System.Data.OleDb.OleDbConnection conn = new System.Data.OleDb.OleDbConnection();
					System.Data.OleDb.OleDbCommand cmdSQL = new System.Data.OleDb.OleDbCommand();
					System.Data.OleDb.OleDbDataReader ORdr;
					System.Data.DataTable schemaTable;
					// Only letters, digits, _, $, # and . are allowed, so "dbo.Sales" passes but
					// "Sales Data" (space) or a null value becomes "". That leaves "FROM " with no
					// table, and the reader then fails into the catch below.
					string S = Request["tableName"];
					if (S == null || !System.Text.RegularExpressions.Regex.IsMatch(S, @"^[A-Za-z0-9_$#.]+$"))
						S = "";
					
					conn.ConnectionString = Session["connstring"].ToString();
					conn.Open();

					cmdSQL.Connection=conn;

					// The columns are named explicitly; a table without any one of them makes
					// ExecuteReader throw, which the catch turns into a redirect to the help page.
					cmdSQL.CommandText = "SELECT KPIID,KPIDesc,KPIValue FROM "+ S;
					try
					{
						ORdr = cmdSQL.ExecuteReader(CommandBehavior.CloseConnection);
						// GetSchemaTable returns one row per result column, and its "ColumnName"
						// column holds that column's name.
						schemaTable = ORdr.GetSchemaTable();

						string strRes="";
				
						strRes = "<table  border=0 cellpadding=0 cellspacing=1 width=100% style='border-top:1px solid black;border-right:1px solid black;border-left:1px solid black;border-bottom:1px solid black;'>";
						// The empty first header cell sits above the radio-button column.
						strRes = strRes + "<tr bgcolor=#f4f4f4 ><td></td>";

						// For each result column, the inner loop scans the schema table's columns
						// to find "ColumnName" and writes it as a header cell unless it is ROWID.
						foreach (DataRow row in schemaTable.Rows)
							{
							foreach (DataColumn column in schemaTable.Columns)
								if (column.ColumnName == "ColumnName")	
								if(row[column].ToString() != "ROWID")			
									strRes = strRes + "<td bgcolor=#f4f4f4><b><font style='font-family:verdana;font-size:11px'>" + row[column].ToString() +"</b></font></td>";					


							}

							strRes = strRes + "</tr>";

							string strBGcolor="#E7E7E7";

							// Every data row gets the same #E7E7E7 background, because strBGcolor
							// is reset on each pass.
							while (ORdr.Read())
							{
								strBGcolor = "#E7E7E7";
	
								// Ordinals 0, 1 and 2 follow the SELECT order KPIID, KPIDesc,
								// KPIValue. Shown values are HTML-encoded, and the KPIID inside
								// the onclick goes through JsAttr.
								strRes = strRes + "<tr  class='TableContent' bgColor='#e7e7e7'><td width=10px bgColor= " + strBGcolor + "  valign=middle><input type='radio' name='Reports' onclick='hdnRowID.value=&quot;" + JsAttr(ORdr[0]) + "&quot;'> </td><td width=90  bgColor= " + strBGcolor + ">" + HttpUtility.HtmlEncode(Convert.ToString(ORdr[0])) + "</td><td    bgColor= " + strBGcolor + " >" + HttpUtility.HtmlEncode(Convert.ToString(ORdr[1])) + "</td><td    bgColor= " + strBGcolor + " >" + HttpUtility.HtmlEncode(Convert.ToString(ORdr[2])) + "</td></tr>";


							}

							// The markup is appended, so anything Favorites already holds stays in
							// front of the table.
							Favorites.Text = Favorites.Text + strRes;
							
							// Closing the reader already closes the connection, because of
							// CloseConnection; conn.Close afterwards finds it closed.
							ORdr.Close();
							conn.Close();

							Favorites.Text = Favorites.Text + "</table>";
					

					}
					catch (System.Exception exp)
					{
						conn.Close();
						// The check matches on the start of the provider's message text; the two
						// scripts show an alert and then send the browser back one page.
						if(exp.Message.ToString().StartsWith("SELECT permission denied"))
						{
							Response.Write("<script>alert('Must grant SELECT permissions for the base table!')</script>");	
							Response.Write("<script>history.go(-1)</script>");
						}
						else
						{
							// Any other failure, including an empty or rejected table name, goes
							// to the format help page with this request's parameters.
							Response.Redirect("kpi_format_help.aspx?id=" + Request["id"] + "&fn=" + Request["fn"] + "&key=" + Request["key"] + "&userid=" + Request["userid"] + "&vw=" + Request["vw"] + "");
							Response.End() ;
						}
					}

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
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
			this.Load += new System.EventHandler(this.Page_Load);
			this.cmdPrev.Click += new System.Web.UI.ImageClickEventHandler(this.cmdPrev_Click);
			this.cmdNext.Click += new System.Web.UI.ImageClickEventHandler(this.cmdNext_Click);

		}
		#endregion

		private void cmdCancel_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("kpi.aspx?key=" + Request["key"] + "&userid=" + Request["userid"] + "&vw=" + Request["vw"] + "");

		}

		// the chosen row goes back to the KPI's page, which stores the query that reads its value
		private void cmdNext_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			// The edit page gets the row as qid with fn=next, while the add page gets it as id
			// with rt=Y.
			if (Request["fn"] == "edit")
				Response.Redirect("kpi_edit.aspx?fn=next&id=" + Request["id"] + "&qid=" + hdnRowID.Value + "&key=" + Request["key"] + "&userid=" + Request["userid"] + "&vw=" + Request["vw"]);
			else
				Response.Redirect("kpi_add.aspx?rt=Y&id=" + hdnRowID.Value + "&key=" + Request["key"] + "&userid=" + Request["userid"] + "&vw=" + Request["vw"]);
		}

		/// <summary>
		/// Makes a value fit inside a double-quoted JavaScript string that sits inside an HTML
		/// attribute.
		/// </summary>
		private static string JsAttr(object v)
		{
			string s = Convert.ToString(v);
			// Backslashes are doubled first, so the backslashes added for quotes and line breaks
			// are not doubled again; for example, a"b becomes a\"b.
			s = s.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("'", "\\'").Replace("\r", "\\r").Replace("\n", "\\n");
			// HTML encoding turns a\"b into a\&quot;b, which the browser decodes back to a\"b
			// inside the attribute; apostrophes are forced to &#39; whether or not HtmlEncode
			// already encodes them.
			return HttpUtility.HtmlEncode(s).Replace("'", "&#39;");
		}

		private void cmdPrev_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			// Prev carries fn but not id or tableName back to the earlier step.
			Response.Redirect("kpi_addRT2.aspx?fn=" + Request["fn"] + "&key=" + Request["key"] + "&userid=" + Request["userid"] + "&vw=" + Request["vw"] + "");
	
		}
	}
}
