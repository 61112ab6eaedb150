/*
 * Lists chart definitions in a grid grouped by chart group, and acts on an fn query value. On
 * every request, fn=delete removes one chart's rows from three tables, while fn=added and
 * fn=updated only show a browser alert. On the first load only, all charts are read in group
 * order, a heading row is inserted before each new group, and the table is bound to dg. SetItem
 * turns each row whose first cell reads SubHead into a grey, full-width heading. cmdAdd resets two
 * session values and opens the add page, passing key, userid and vw along.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MySql.Data.MySqlClient;

namespace IntranetAdmin
{
	public class data_charts : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Button cmdAdd;
		protected System.Web.UI.WebControls.DataGrid dg;

		private void Page_Load(object sender, System.EventArgs e)
		{
			
			
			string sql="";
			
			clsDatabaseStuff ds=new clsDatabaseStuff();
			if(Request["fn"]!=null)
			{
				if(Request["fn"]=="delete")
				{
					// The ChartID is escaped once and reused in all three deletes, so the chart,
					// its items and its info rows are removed by the same key.
					string chartId=MySqlHelper.EscapeString(Request["ChartID"] ?? "");
					sql="DELETE FROM data_charts WHERE ChartID = '" + chartId + "'";
					ds.ExecuteSQL(sql);
					sql="DELETE FROM data_chart_items WHERE ChartID = '" + chartId + "'";
					ds.ExecuteSQL(sql);
					sql="DELETE FROM data_chart_info WHERE ChartID = '" + chartId + "'";
					ds.ExecuteSQL(sql);
				}
				if(Request["fn"]=="added")
				{
					Response.Write("<script>alert('Chart added!')</script>");
				}
				if(Request["fn"]=="updated")
				{
					Response.Write("<script>alert('Chart updated!')</script>");
				}
			}
			// The list is queried and bound only on the first request, not on postbacks such as a
			// cmdAdd click.
			if (!IsPostBack)
			{

				
				sql="select chartid,chartgroup,Chartname,chartdesc,charttype,restricted,lastupdated,active from data_charts order by chartgroup,chartid";
				DataSet ds1 = new DataSet();
				MySqlConnection myConnection = new MySqlConnection("Database=intranet; Data Source=localhost;User Id=user1;Password=YOUR_PASSWORD"); 
				MySqlCommand myCommand = new MySqlCommand(sql, myConnection); 
				MySqlDataAdapter myAdapter = new MySqlDataAdapter(myCommand);
				myAdapter.Fill(ds1, "tmp");
				myConnection.Close();

				//groups sub head
				string currGroup="";
				// The sentinel differs from any real group except one literally named xxxx, so a
				// heading is inserted before the first row too.
				string oldGroup = "xxxx"; 
				int i=0;
				for(int k=0; k<= (ds1.Tables[0].Rows.Count-1); k++)
				{
					currGroup=ds1.Tables[0].Rows[k]["ChartGroup"].ToString();
					if(currGroup.ToString()!=oldGroup)
					{
						oldGroup=currGroup;
						DataRow objNewRow ;
						objNewRow = ds1.Tables[0].NewRow();
						objNewRow["ChartGroup"] = ds1.Tables[0].Rows[k]["ChartGroup"].ToString() + "<font>&nbsp;</font>";
						objNewRow["ChartName"] = "SubHead";
						// Inserting at k moves the current row to k+1, and the increment skips
						// past it. For groups A,A,B the table becomes head A,A,A,head B,B, and
						// Rows.Count grows as the loop runs.
						ds1.Tables[0].Rows.InsertAt(objNewRow, k);
						k=k+1;	
						i=i+1;
					}						
				}
				
				dg.DataSource=ds1;
				dg.DataBind();
				ds1.Dispose();
			}

		}
		
		public void SetItem(object sender, DataGridItemEventArgs e)
		{
			if(e.Item.Cells[0].Text.Equals("SubHead")) //only for selected items
			{
				e.Item.BackColor = System.Drawing.Color.FromName("#d2d2d2");
				// The heading shows cell 1, which holds the group name with the appended font
				// fragment, in bold.
				e.Item.Cells[0].Text = "<b>" + e.Item.Cells[1].Text;
				e.Item.Cells[0].Style.Add("border-bottom","1px solid black");
				e.Item.Cells[1].Visible = false;
				e.Item.Cells[2].Visible = false;
				e.Item.Cells[3].Visible = false;
				e.Item.Cells[4].Visible = false;
				e.Item.Cells[5].Visible = false;
				e.Item.Cells[6].Visible = false;
				// The heading cell spans the six hidden cells, so it fills the whole row.
				e.Item.Cells[0].ColumnSpan = 7;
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
			Session["ChartQuery"] = "";
			Session["ConnString"] = "";
			Response.Redirect("charts_add.aspx?key=" + Request["key"] + "&userid=" + Request["userid"] + "&vw=" + Request["vw"]);
		}
	}
}
