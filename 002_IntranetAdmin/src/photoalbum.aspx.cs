/*
 * Lists photo album entries grouped by PhotoGroup, deletes an entry when fn=delete, and shows an
 * alert for fn=added or fn=updated. The rows are loaded into a DataSet and a marker row is
 * inserted before each new group. SetItem then turns those marker rows into bold header rows that
 * span the grid.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MySql.Data.MySqlClient;

namespace IntranetAdmin
{
	public class content_photos : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.DataGrid dg;
		protected System.Web.UI.WebControls.DropDownList lstUser;
		protected System.Web.UI.WebControls.Button cmdAdd;
		

		private void Page_Load(object sender, System.EventArgs e)
		{
			string mstrSql =  "";
			clsDatabaseStuff db = new clsDatabaseStuff();
			// The delete runs on any request with fn=delete, postbacks included, and before the
			// list is read, so the deleted row does not appear.
			if(Request["fn"]!=null && Request["fn"]=="delete")
			{
				mstrSql = "DELETE FROM content_photoalbum WHERE PhotoID = '" + Request["ID"].Replace("\\", "\\\\").Replace("'", "''") + "'" ;
				db.ExecuteSQL(mstrSql);
			}

			if(Request["fn"]!=null && Request["fn"]=="added")
				Response.Write("<script>alert('Document added!')</script>");
			if(Request["fn"]!=null && Request["fn"]=="updated")
				Response.Write("<script>alert('Document updated!')</script>");

			if (!IsPostBack)
			{
				mstrSql="SELECT PhotoID,photogroup,photoname,photodesc,PhotoLoc  FROM content_photoalbum ORDER BY PhotoGroup,PhotoName";
				
				DataSet ds = new DataSet();
				
				MySqlConnection myConn = new MySqlConnection("Database=intranet; Data Source=localhost;User Id=user1;Password=YOUR_PASSWORD");
				MySqlCommand myCmd = new MySqlCommand(mstrSql, myConn);
				MySqlDataAdapter myDataAdapter = new MySqlDataAdapter(myCmd);
				myDataAdapter.Fill(ds,"tmp");
				myConn.Close();
				string rowGroup = "";
				// The sentinel makes the first row start a group unless its group is "xxxx"
				// itself.
				string lastParentGroup = "xxxx";
				int numRows = 1;
				for(int i =0;i<=ds.Tables[0].Rows.Count-1;i++)
				{	
					
				
					rowGroup = ds.Tables[0].Rows[i]["PhotoGroup"].ToString();
					if ( rowGroup  != lastParentGroup )
					{

				
						lastParentGroup = rowGroup;
				
					
						// insert a subtitle row
						DataRow nr = ds.Tables[0].NewRow();
						// Encoded because SetItem writes this text into the cell as raw HTML.
						nr["PhotoGroup"] = HttpUtility.HtmlEncode(ds.Tables[0].Rows[i]["PhotoGroup"].ToString()) + "<font>&nbsp;</font>";
						nr["PhotoName"] = "SubHead";

						// InsertAt puts the marker before the current row, and i++ steps back onto
						// that row. For groups A,A,B: a marker goes in at 0 and the A rows are at
						// 1 and 2. B then sits at 3, gets a marker there, and moves to 4.
						ds.Tables[0].Rows.InsertAt(nr, i);
						i++;
						numRows ++;
					}
					

				}
				dg.DataSource = ds;
				dg.DataBind();
				ds.Dispose();
				
				
			}
		}

		public void SetItem(object sender, System.Web.UI.WebControls.DataGridItemEventArgs e)
		{
			// Relies on the first cell showing PhotoName and the second showing the group.
			if ( e.Item.Cells[0].Text.Equals("SubHead") )
			{
				e.Item.BackColor = Color.FromName("#e0e7fb");
				e.Item.Cells[0].Text = "";
				e.Item.Cells[0].Height = 1;
				e.Item.Cells[0].Style.Add("border-bottom","1px outset");	
				e.Item.Cells[0].Style.Add("border-top","2px outset");	
				e.Item.Cells[0].Text = "<b>" + e.Item.Cells[1].Text;
				e.Item.Cells[1].Visible = false;
				e.Item.Cells[2].Visible = false;
				e.Item.Cells[3].Visible = false;
				e.Item.Cells[4].Visible = false;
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
			this.cmdAdd.Click += new System.EventHandler(this.cmdAdd_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		private void cmdAdd_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("photoalbum_add.aspx?userid=" +Request["userid"] );
		}



	
	}
}
