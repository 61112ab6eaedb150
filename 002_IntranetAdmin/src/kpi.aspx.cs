/*
 * Lists KPIs in a grid grouped by KPIGroup, and handles delete requests and added/updated notices
 * passed in the query string. On first load the rows are read into a DataSet and a marker row is
 * inserted before each new group. SetItem, given a grid item, turns a marker row into a single
 * grey header cell. Add resets several session values and moves to kpi_add.aspx.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MySql.Data;
using MySql.Data.MySqlClient;
using System.Data.Common;
using System.Data.SqlClient;

namespace IntranetAdmin
{
	public class kpi : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Button cmdAdd;
		protected System.Web.UI.WebControls.DataGrid dg;
	
		private void Page_Load(object sender, System.EventArgs e)
		{	
			string sSQL = "";
			clsDatabaseStuff db = new clsDatabaseStuff();
			
			// The delete runs on any request that carries fn=delete, before the list is read, so a
			// freshly loaded list no longer shows that KPI; a missing ID becomes an empty string.
			if ((Request["fn"] != null) && (Request["fn"]=="delete"))
			{
				sSQL = "DELETE FROM data_kpi WHERE KPIID = '" + ("" + Request["ID"]).Replace("\\","\\\\").Replace("'","''") + "'";
				db.ExecuteSQL(sSQL);
			}

			if ((Request["fn"] != null) && (Request["fn"]=="added"))
				Response.Write("<script>alert('KPI added!')</script>");
			if ((Request["fn"] != null) && (Request["fn"]=="updated"))
				Response.Write("<script>alert('KPI updated!')</script>");

			if (!IsPostBack)
			{
				sSQL = "select KPIID,KPIDesc,KPIName,Active,KPIGroup, Restricted " + 
						"  from data_kpi " +
						"order by KPIGroup,KPIName";
				
				DataSet myDataSet = new DataSet();
				// This query uses its own MySqlConnection instead of clsDatabaseStuff; the
				// adapter's Fill opens the connection itself when it is closed.
				MySqlConnection myConnection = new MySqlConnection("Database=intranet; Data Source=localhost;" + 
				                                                   "User Id=user1;" +
				                                                   "Password=YOUR_PASSWORD");
				MySqlCommand myCommand = new MySqlCommand(sSQL, myConnection);
				MySqlDataAdapter myDataAdapter = new MySqlDataAdapter(myCommand);
				myDataAdapter.Fill(myDataSet, "tmp");
				myConnection.Close();
			
				string tempval="";
				// The starting value only needs to differ from real group names, so the first row
				// gets a header.
				string cval = "xxxx";
				// Rows.Count is re-read on each pass, so inserted header rows extend the loop.
				for (int i=0;i<=myDataSet.Tables[0].Rows.Count-1;i++)
				{
					tempval = myDataSet.Tables[0].Rows[i]["KPIGroup"].ToString();
					if (tempval != cval)
					{
						cval = tempval;
						DataRow row = myDataSet.Tables[0].NewRow();
						row["KPIGroup"] = myDataSet.Tables[0].Rows[i]["KPIGroup"].ToString() + "<font>&nbsp;</font>";

						row["KPIName"] = "SubHead";

						// The header goes in at position i, pushing the current row to i+1, and
						// the i++ skips over it. For groups A, A, B the table becomes header A, A,
						// A, header B, B.
						myDataSet.Tables[0].Rows.InsertAt( row, i );
						i++;
					}

				}


				dg.DataSource = myDataSet;
				dg.DataBind();
				myDataSet.Dispose();
			}

		}

		public void SetItem(object sender, DataGridItemEventArgs e)
		{
			// Marker rows are recognised by the text SubHead in the first cell, so the grid's
			// first column must show KPIName and its second column KPIGroup.
			if (e.Item.Cells[0].Text.Equals("SubHead"))
			{
				
				e.Item.BackColor = Color.FromName("#d2d2d2");
				// The group text from the second cell becomes the bold header; the other six cells
				// are hidden while the first cell spans all seven columns.
				e.Item.Cells[0].Text = "<b>" + e.Item.Cells[1].Text;
				e.Item.Cells[0].Style.Add("border-bottom","1px solid black");
				e.Item.Cells[1].Visible = false;
				e.Item.Cells[2].Visible = false;
				e.Item.Cells[3].Visible = false;
				e.Item.Cells[4].Visible = false;
				e.Item.Cells[5].Visible = false;
				e.Item.Cells[6].Visible = false;

				e.Item.Cells[0].ColumnSpan=7;

			}
				
		}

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
			this.cmdAdd.Click +=new System.EventHandler(this.cmdAdd_Click);

		}

		private void cmdAdd_Click(object sender, System.EventArgs e)
		{		
			// Each of these session values is set to an empty string before the add page opens,
			// replacing anything left from earlier.
			Session["name"] = "";
			Session["grp"] = "";
			Session["dbtype"] = "";
			Session["svrname"] = "";
			Session["dbname"] = "";
			Session["uid"] = "";
			Session["pwd"] = "";
			Session["connstring"] = "";

			// key, userid and vw are passed on unchanged, so the add page keeps the same context.
			Response.Redirect("kpi_add.aspx?key=" + Request["key"] + "&userid=" + Request["userid"] + "&vw=" + Request["vw"]);		
		}


	}
}
