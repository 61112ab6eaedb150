/*
 * Lists forms documents grouped by DocumentGroup, with a heading row in front of each group.
 * Page_Load performs a delete for fn=delete and shows an alert for fn=added or fn=updated. On
 * first load it fills a DataSet, inserts a marker row wherever the group changes and binds the
 * grid. SetItem then turns each marker row into a group heading spanning the row.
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
using MySql.Data.MySqlClient;


namespace IntranetAdmin
{
	/// <summary>
	/// Summary description for content_forms.
	/// </summary>
	public class content_forms : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.DataGrid dg;
		protected System.Web.UI.WebControls.DropDownList lstUser;
		protected System.Web.UI.WebControls.Button cmdAdd;
	
		private void Page_Load(object sender, System.EventArgs e)
		{
            string sSQL = "";
            clsDatabaseStuff myDB = new clsDatabaseStuff();

            if (Request["fn"] != null && Request["fn"] == "delete")
            {
                // Runs before the list is read, so the deleted document is already missing from
                // the grid.
                sSQL = "DELETE FROM content_formsdocs WHERE DocumentID = @ID";
                myDB.ExecuteSQL(sSQL, new MySqlParameter("@ID", Request["ID"]));
            }

            if (Request["fn"] != null && Request["fn"] == "added")
                Response.Write("<script>alert('Document added!')</script>");

            if (Request["fn"] != null && Request["fn"] == "updated")
                Response.Write("<script>alert('Document updated!')</script>");

            if (!IsPostBack)
            {
                // Sorting by group first keeps each group's rows together, which the heading
                // insertion below relies on.
                sSQL = "SELECT DocumentID,DocumentName,DocumentLoc ,DocumentGroup,DocumentDesc"
                    + " FROM content_formsdocs ORDER BY DocumentGroup,DocumentName";

                DataSet ds  = new DataSet();
                MySqlConnection conn;
                conn = new
                    MySqlConnection("Database=intranet; Data Source=localhost;User Id=user1;Password=YOUR_PASSWORD");
                
                MySqlCommand myCmd = new
                    MySqlCommand(sSQL, conn);
                MySqlDataAdapter DataAdapter = new MySqlDataAdapter(myCmd);

                // The adapter opens the closed connection itself for the fill and closes it again.
                DataAdapter.Fill(ds, "tmp");
                conn.Close();

                string sNewGroup = "";
                string sOldGroup = "xxxx";
                // Rows.Count is read again on each pass, so it grows with every inserted heading.
                // For groups A, A, B: i=0 inserts a heading at 0 and moves to 1, the first A. The
                // loop goes to 2, the second A. At 3 it finds B, inserts its heading there and
                // steps to 4 and then 5, which ends the loop with five rows.
                for (int i=0, k=1;i<=ds.Tables[0].Rows.Count-1;i++)
                {
                    sNewGroup = ds.Tables[0].Rows[i]["DocumentGroup"].ToString();

                    if (sNewGroup != sOldGroup)
                    {
                        sOldGroup = sNewGroup;

                        DataRow dr = ds.Tables[0].NewRow();

                        dr["DocumentGroup"] = ds.Tables[0].Rows[i]["DocumentGroup"].ToString() + "<font>&nbsp;</font>";
                        // "SubHead" in DocumentName is the marker SetItem looks for; the row's
                        // other columns stay empty.
                        dr["DocumentName"] = "SubHead";

                        ds.Tables[0].Rows.InsertAt(dr, i);
                        // Steps past the data row the insert pushed down, so that row is not
                        // compared a second time.
                        i++;
                        k++;
                    }
                }
            
                dg.DataSource = ds;
                dg.DataBind();
                ds.Dispose();
            }
		}

        /// <summary>
        ///  Builds the section header
        /// </summary>
        public void SetItem(object sender, DataGridItemEventArgs e)
        {
            // Marker rows built in Page_Load show "SubHead" in the first cell; every other item is
            // left as bound.
            if (e.Item.Cells[0].Text.Equals("SubHead"))
            {
                e.Item.BackColor = Color.FromName("#e0e7fb");

                e.Item.Cells[0].Text = "";
                e.Item.Cells[0].Height = 1;
                e.Item.Cells[0].Style.Add("border-bottom", "1px outset");
                e.Item.Cells[0].Style.Add("border-top", "1px outset");

                e.Item.Cells[0].Text = "<b>" + e.Item.Cells[1].Text;
                e.Item.Cells[1].Visible = false;
                e.Item.Cells[2].Visible = false;
                e.Item.Cells[3].Visible = false;
                e.Item.Cells[4].Visible = false;
                e.Item.Cells[5].Visible = false;
                // Cells 1 to 5 are hidden and the first cell spans five columns, so the grid is
                // expected to have six columns.
                e.Item.Cells[0].ColumnSpan = 5;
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
            Response.Redirect("companyforms_add.aspx");
		}
	}
}
