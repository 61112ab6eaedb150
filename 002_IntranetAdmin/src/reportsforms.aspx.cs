/*
 * Lists the forms and documents in the content_formsdocs table in a DataGrid, with a header row
 * above each group. Page_Load first acts on the fn query parameter: it deletes a row by numeric
 * ID, or shows an alert after an add or update. On the first load only, it fills a DataSet,
 * inserts a marker row before each new group, and binds the grid. SetItem restyles those marker
 * rows as the grid creates them. cmdAdd_Click sends the user to the add page and carries userid
 * along.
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

namespace IntranetAdmin{
	public class reportsforms : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Button cmdAdd;
		protected System.Web.UI.WebControls.DataGrid dg;


		private void Page_Load(object sender, System.EventArgs e)
		{

			string strSQL = "";
			clsDatabaseStuff objDatabaseStuff = new clsDatabaseStuff();

				if(Request["fn"] != null)
				{
					if(Request["fn"] == "delete")
					{
						int intDocumentID;
						// If ID is missing or not numeric, TryParse sets intDocumentID to 0, so
						// the delete targets DocumentID 0.
						int.TryParse(Request["ID"], out intDocumentID);
						strSQL = "DELETE FROM content_formsdocs WHERE DocumentID = '" + intDocumentID + "'";
						objDatabaseStuff.ExecuteSQL(strSQL);
					}
				}

				if(Request["fn"] != null)
				{
					if(Request["fn"] == "added")
						{
							Response.Write("<script>alert('Document/Form added!')</script>");
						}
				}

				if(Request["fn"] != null)
				{
					if(Request["fn"] == "updated")
					{
						Response.Write("<script>alert('Document/Form updated!')</script>");
					}
				}
		
			if (!IsPostBack) 
			{
				strSQL = "select reportid,reportgroup,reportname,reportdesc,reporturl,restricted,lastupdated,active from data_reports order by reportgroup,reportname";
				// The aliases map the document columns onto the report column names that the
				// grouping loop and grid use. restricted and lastupdated come back blank, and
				// active is the literal Y.
				strSQL = "select documentid as reportid,documentgroup As reportgroup,documentname as reportname,documentdesc as reportdesc,documentloc as reporturl,'' as restricted,'' as lastupdated,'Y' as active from content_formsdocs order by reportgroup,reportname";
				
				
				DataSet ds = new DataSet();
				string strConn = "Database=intranet; Data Source=localhost;User Id=user1;Password=YOUR_PASSWORD";
				MySqlConnection objConnection = new MySqlConnection(strConn);
				MySqlDataAdapter da = new MySqlDataAdapter(new MySqlCommand(strSQL,objConnection));

				da.Fill(ds,"tmp");

				objConnection.Close();

				string tmpChange ="";
				string tmpString = "xxxx";
				int y=1;
				for(int x=0;x<ds.Tables[0].Rows.Count;x++)
				{
					tmpChange = ds.Tables[0].Rows[x]["ReportGroup"].ToString();
					// Rows are ordered by group, so a header is needed only where the group
					// differs from the previous row's. For example, groups A, A, B become header
					// A, A, A, header B, B.
					if(tmpChange != tmpString)
					{
						tmpString = tmpChange;
						DataRow newRow = ds.Tables[0].NewRow();
						newRow["ReportGroup"] = HttpUtility.HtmlEncode(ds.Tables[0].Rows[x]["ReportGroup"].ToString()) + "<font>&nbsp;</font>";
						newRow["ReportDesc"] = "SubHead";
						// Inserting at x pushes the current row to x+1. The extra x++ together
						// with the loop's own increment moves past both rows, so the header is
						// never compared as a data row.
						ds.Tables[0].Rows.InsertAt(newRow,x);
						x++;
						y++;
					}
				}

				dg.DataSource = ds;
				dg.DataBind();
				ds.Dispose();
			}
		}
		
		public void SetItem(object sender, DataGridItemEventArgs e) 
		{
			// A third cell reading SubHead marks a header row that Page_Load inserted.
			if (e.Item.Cells[2].Text.Equals("SubHead")) 
			{
				e.Item.BackColor = System.Drawing.Color.FromName("#d2d2d2");
				// Puts the second cell's text into the first cell in bold. The following lines
				// hide cells 1 to 6 and span cell 0 across 8 columns, so the header fills the
				// whole row.
				e.Item.Cells[0].Text = "<b>" + e.Item.Cells[1].Text;
				e.Item.Cells[0].Style.Add("border-bottom","1px solid black");
				e.Item.Cells[1].Visible = false;
				e.Item.Cells[2].Visible = false;
				e.Item.Cells[3].Visible = false;
				e.Item.Cells[4].Visible = false;
				e.Item.Cells[5].Visible = false;
				e.Item.Cells[6].Visible = false;
				e.Item.Cells[0].ColumnSpan = 8;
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
			this.cmdAdd.Click += new System.EventHandler(this.cmdAdd_Click);
		}
		#endregion

		private void cmdAdd_Click(object sender, System.EventArgs e)
		{
			// Passes the incoming userid on so the add page receives the same value.
			Response.Redirect("reportsforms_add.aspx?userid=" + Request["userid"]);
		}

	}
}
