/*
 * Third step of the chart wizard. It lists the charts stored in the chosen table and, once the
 * user picks a chart ID, works out the sizes the parent page needs. The page runs in two modes.
 * Without a qid in the request, the first load builds an HTML table of distinct chartID and
 * chartname pairs into the Favorites literal. cmdNext_Click saves the chart query in session and
 * redirects back to this page with qid set. In that second mode, Page_Load counts the chart's rows
 * and value columns, writes script that calls setPieRT or setBarRT in the parent frame, and ends
 * the response. SafeTableName and SafeNumber filter every request value that goes into SQL text
 * here.
 */
namespace IntranetAdmin{ using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MySql.Data.MySqlClient;
using System.Data.SqlClient;
using System.Data.Sql;
using System.Data.Common;
using System.Data.OleDb;
using System.Text.RegularExpressions;

	public class chart_addRT3: System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.ImageButton cmdPrev;
		protected System.Web.UI.WebControls.ImageButton cmdPrevw;
		protected System.Web.UI.WebControls.ImageButton cmdNextw;
		protected System.Web.UI.WebControls.ImageButton cmdNext;
		protected System.Web.UI.WebControls.TextBox txtQID;
		protected System.Web.UI.WebControls.Literal Favorites;



		/// <summary>
		/// Returns the name unchanged only if it is made up entirely of letters, digits, "_", "$",
		/// "#" and ".". Otherwise it returns an empty string. For example, "dbo.Charts" passes, but
		/// "Charts x" or null gives "".
		/// </summary>
		private static string SafeTableName(string name)
		{
			if(name != null && Regex.IsMatch(name, "^[A-Za-z0-9_$#.]+$"))
				return name;
			return "";
		}

		/// <summary>
		/// Accepts an optional minus sign, digits and an optional decimal part. Anything else
		/// becomes NULL. For example, "42" and "-3.5" pass, while "1e3" or "" gives "NULL", and the
		/// clause "ChartID = NULL" then matches no rows.
		/// </summary>
		private static string SafeNumber(string value)
		{
			if(value != null && Regex.IsMatch(value, "^-?[0-9]+(\\.[0-9]+)?$"))
				return value;
			return "NULL";
		}

		private void Page_Load(object sender, System.EventArgs e)
		{
			if(Request["qid"]!=null)
			{
				if(Request["qid"] != "")
				{
					string strSQL;
					Int32 intFieldCnt;
					Int32 groupcnt,maxcnt;
					strSQL="";
					groupcnt = 0;
					intFieldCnt=0;
					maxcnt=0;
					// ctype "p" selects the single pievalue column. Any other ctype selects value1
					// to value6, which are reader columns 3 to 8.
					if(Request["ctype"]=="p")
						strSQL = "select chartid,chartname,label,pievalue from " + SafeTableName(Request["tableName"]) + " where ChartID = " + SafeNumber(Request["qid"]);
					else
						strSQL = "select chartid,chartname,label,value1,value2,value3,value4,value5,value6 from " + SafeTableName(Request["tableName"]) + " where ChartID = " + SafeNumber(Request["qid"]);

					OleDbConnection myOleDbConnection = new OleDbConnection();
					OleDbCommand myOleDbCommand = new OleDbCommand();
					String conStr;
					// This mode reads the "ConnString" key and replaces "~" with a backslash. The
					// listing mode below reads "connstring" as it is.
					conStr=Session["ConnString"].ToString().Replace("~","\\");
					myOleDbConnection.ConnectionString = conStr;
					try
					{

					myOleDbConnection.Open();
					myOleDbCommand.Connection = myOleDbConnection;
					myOleDbCommand.CommandText = strSQL;
					OleDbDataReader myOleDbDataReader = myOleDbCommand.ExecuteReader(CommandBehavior.CloseConnection);
					/* 
					 get count of group-items for each group 
					*/
					while(myOleDbDataReader.Read()) 
					{ 
						// intFieldCnt ends up as the position of the last positive value column,
						// not the number of positive columns. For example, values 5,0,2,0,0,0 give
						// 3. With the pie query, reading column 4 throws, so the count stops at 1
						// or 0. A DBNull value also throws and stops the checks for that row.
						try
							{
							if(Convert.ToDouble(myOleDbDataReader[3])>0)intFieldCnt=1;
							if(Convert.ToDouble(myOleDbDataReader[4])>0)intFieldCnt=2;
							if(Convert.ToDouble(myOleDbDataReader[5])>0)intFieldCnt=3;
							if(Convert.ToDouble(myOleDbDataReader[6])>0)intFieldCnt=4;
							if(Convert.ToDouble(myOleDbDataReader[7])>0)intFieldCnt=5;
							if(Convert.ToDouble(myOleDbDataReader[8])>0)intFieldCnt=6;
							}
							catch (Exception){}
							// groupcnt counts every row returned for the chart. maxcnt keeps the
							// largest intFieldCnt seen, and intFieldCnt carries over from earlier
							// rows because it is not reset.
							groupcnt++;
						if(intFieldCnt>maxcnt)maxcnt=intFieldCnt;
				}

					myOleDbDataReader.Close();
					myOleDbConnection.Close();
					}
					catch (Exception){}
				// Runs even after the catch above, so the parent gets whatever counts were
				// reached. Response.End stops the page before the listing code below can run.
				if(Request["ctype"]=="p")		
					Response.Write("<script>parent.DivSetVisible('tblPieDataItems',true);parent.DivSetVisible('tblPieChartDB',false);parent.setPieRT(" + groupcnt + ");</script>");
				else
					Response.Write("<script>parent.DivSetVisible('tblChartDB',false);parent.setBarRT(" + groupcnt + "," + maxcnt + ");</script>");
				Response.End();
				}
			}
// Listing mode. On the first load without a qid, the page shows the distinct charts in the chosen
// table.
if(!IsPostBack)
			{
				OleDbConnection myOleDbConnection = new OleDbConnection();
				OleDbCommand myOleDbCommand = new OleDbCommand();
		
				string tableName;
				tableName=SafeTableName(Request["tableName"]);
				myOleDbConnection.ConnectionString = Session["connstring"].ToString();
				myOleDbConnection.Open();

				myOleDbCommand.Connection = myOleDbConnection;

				// Both branches set the same command text, so ctype does not change the listing.
				if(Request["ctype"]=="b")
					myOleDbCommand.CommandText = "SELECT distinct chartID,chartname FROM " + tableName;
				else
					myOleDbCommand.CommandText = "SELECT distinct chartID,chartname FROM " + tableName;

				try
				{
					// KeyInfo adds key-column information to the schema table that GetSchemaTable
					// returns next.
					OleDbDataReader myOleDbDataReader = myOleDbCommand.ExecuteReader(CommandBehavior.KeyInfo);
					DataTable myOleDbTable = myOleDbDataReader.GetSchemaTable();

    
					string strFL = "";

					strFL = "<table bgcolor=black  border=0 cellpadding=2 cellspacing=1 width=100% style='border-top:0px solid black;border-right:0px solid black;border-left:0px solid black;border-bottom:0px solid black;'>";
					strFL = strFL + "<tr bgcolor=#E7E7E7 ><td></td>";
					//build the headers for the table
					foreach (DataRow myrow in myOleDbTable.Rows)
					{
						foreach (DataColumn myrows in myOleDbTable.Columns)
						{
							if(myrows.ColumnName == "ColumnName" && myrow[myrows].ToString()!="ROWID")
								strFL = strFL + "<td bgcolor=#E7E7E7><b><font style='font-family:verdana;font-size:11px'>" + myrow[myrows].ToString() + "</b></font></td>";
						}  //end data column for loop 
					} //end data row for loop

					strFL = strFL + "</tr>";
					string HColor;
					HColor = "#E7E7E7";
					Int32 Rcnt;
					Rcnt=0;
				while(myOleDbDataReader.Read())
				{
				 Rcnt++;
				 HColor = "#f4f4f4";
				// Both branches build the same row. Chart ID and name are HTML-encoded before they
				// go into the markup.
				if(Request["ctype"]=="p")
				strFL = strFL + "<tr  class='TableContent' bgColor='#e7e7e7'><td width=10px bgColor= " + HColor  + "  valign=middle></td><td width=90  bgColor= " + HColor  + ">" + HttpUtility.HtmlEncode(Convert.ToString(myOleDbDataReader[0])) + "</td><td    bgColor= " + HColor + " >" + HttpUtility.HtmlEncode(Convert.ToString(myOleDbDataReader[1])) + "</td></tr>";
					else
				strFL = strFL + "<tr  class='TableContent' bgColor='#e7e7e7'><td width=10px bgColor= " + HColor  + "  valign=middle></td><td width=90  bgColor= " + HColor  + ">" + HttpUtility.HtmlEncode(Convert.ToString(myOleDbDataReader[0])) + "</td><td    bgColor= " + HColor + " >" + HttpUtility.HtmlEncode(Convert.ToString(myOleDbDataReader[1])) + "</td></tr>";
				}
					Favorites.Text = Favorites.Text + strFL;

				myOleDbDataReader.Close();
				myOleDbConnection.Close();
				Favorites.Text = Favorites.Text + "</table>";

				}  //end try
				catch (Exception edbo)
				{ 
					//check for permissions issue
					string strSubcheck = edbo.Message.ToString();
					// The message prefix tells a missing SELECT permission apart from other
					// failures. That case shows an alert and goes back one page. Any other error
					// redirects to a format help page for the chart type.
					if(strSubcheck.StartsWith("SELECT permission denied"))
					{ 
						Response.Write("<script>alert('Must grant SELECT permissions for the base table!')</script>");
						Response.Write("<script>history.go(-1)</script>");
					}
					else
					{
						if(Request["ctype"]=="p")
							Response.Redirect("piechart_format_help2.html");
						else
							Response.Redirect("chart_format_help2.html");

						Response.End();
					}
				} //end catch	
			}
		}

		protected override void OnInit(EventArgs e)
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
			this.cmdPrev.Click += new System.Web.UI.ImageClickEventHandler(this.cmdPrev_Click);
			this.cmdNext.Click += new System.Web.UI.ImageClickEventHandler(this.cmdNext_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}

		private void cmdPrev_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			Response.Redirect("chart_addRT2.aspx?ctype=" + Request["ctype"]);
		}

		private void cmdNext_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			// store qid string 
			if(Request["ctype"]=="p")
				Session["ChartQuery"]="select chartid,chartname,label,pievalue from " + SafeTableName(Request["tableName"]) + " WHERE ChartID = " + SafeNumber(txtQID.Text);
			else
				Session["ChartQuery"]="select chartid,chartname,label,value1,value2,value3,value4,value5,value6 from " + SafeTableName(Request["tableName"]) + " WHERE ChartID = " + SafeNumber(txtQID.Text);

			// The table name and ID are sent raw in the query string. On the next load, Page_Load
			// filters them again through SafeTableName and SafeNumber.
			Response.Redirect("chart_addRT3.aspx?tableName=" + Request["tableName"] + "&qid=" + txtQID.Text + "&ctype=" + Request["ctype"]);
		}
	}
}
