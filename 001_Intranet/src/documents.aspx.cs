/*
 * Lists the documents filed under one intranet tab, given by the p request value, in a DataGrid
 * grouped by ReportGroup. It also acts on the delete, added and updated signals passed in fn.
 * Page_Load handles fn and reads the tab description on every request. On first load it fills a
 * DataSet, inserts a marker row before each new group and binds it. SetItem then restyles each
 * marker row as a full-width subheading, and cmdAdd_Click sends the user to documents_add.aspx
 * with the tab id and name.
 */
namespace Intranet
{
    using System;
    using System.Data;    
    using System.Drawing;
    using System.Web.UI.WebControls;
	using System.Data.SqlClient;

    public class documents : System.Web.UI.Page
    {
        protected System.Web.UI.WebControls.DataGrid dg;
        protected System.Web.UI.WebControls.Button cmdAdd;
        protected System.Web.UI.WebControls.Literal litName;
        /// <summary>
        /// Filled in Page_Load on every request, postbacks included, so it is set by the time
        /// cmdAdd_Click runs, because Load fires before button click events.
        /// </summary>
        public string sTabName ="";

        /// <summary>
        /// Doubles backslashes, then single quotes, for single-quoted MySQL literals; null gives an
        /// empty string.
        /// </summary>
        private static string EscapeSql(string value)
        {
            if (value == null)
                return "";
            return value.Replace("\\", "\\\\").Replace("'", "''");
        }

        private void Page_Load(object sender, System.EventArgs e)
        {
            string strQuery = "";
            clsDatabaseStuff ds = new clsDatabaseStuff();

            // delete removes the row whose ReportID is ID before the list is read, so the grid no
            // longer shows it. added and updated only show an alert after the redirect from the
            // add and check-in pages.
            if (Request["fn"] != null)
                if (Request["fn"] == "delete")
                {
                    strQuery = "DELETE FROM data_reports WHERE ReportID = '" + EscapeSql(Request["ID"]) + "'";
                    ds.ExecuteSQL(strQuery);
                }

            if (Request["fn"] != null)
                if (Request["fn"] == "added")
                    Response.Write("<script>alert('Document added!')</script>");

            if (Request["fn"] != null)
                if (Request["fn"] == "updated")
                    Response.Write("<script>alert('Document updated!')</script>"); 
            
            strQuery = "select tabdesc from intranet_tabs where tabid='" + EscapeSql(Request["p"]) + "'";
            MySql.Data.MySqlClient.MySqlDataReader dr = ds.FillDataReader (strQuery);
            dr.Read();
            sTabName = dr["tabdesc"].ToString ();
            dr.Close();
            
            if (!IsPostBack)
            
            {          

                litName.Text =  sTabName;

                // The c~ prefix plus the tab id matches the ReportType that documents_add.aspx
                // writes. Sorting by group and then name keeps each group's rows together for the
                // subheading pass.
                strQuery = "select reportid,reportgroup,reporttype,reportname,reportdesc,reporturl,lastupdated from data_reports where reporttype='c~" + EscapeSql(Request["p"]) + "' order by reportgroup,reportname";
                DataSet ds1 = new DataSet();

                // This query goes through a DataAdapter on a connection of its own, giving a
                // DataSet the grid can bind to.
                MySql.Data.MySqlClient.MySqlConnection MyConnection = new MySql.Data.MySqlClient.MySqlConnection("Database=intranet; Data Source=localhost;User Id=user1;Password=YOUR_PASSWORD");
                MySql.Data.MySqlClient.MySqlCommand MyCommand = new MySql.Data.MySqlClient.MySqlCommand(strQuery,MyConnection);
                MySql.Data.MySqlClient.MySqlDataAdapter Myda = new MySql.Data.MySqlClient.MySqlDataAdapter(MyCommand);
                Myda.Fill(ds1,"tmp");
                MyConnection.Close();  
                
                //add subheads
                string sCategory="";
                string sOldCategory="";
                // Before the first row of each new group a marker is inserted at index i, and the
                // extra i++ steps onto the original row so the loop's own increment moves past it.
                // Example: groups A, A, B give marker, A, A, marker, B; rows are compared at i =
                // 0, 2 and 3, and i = 5 ends the loop.
                for(int i=0; i<= ds1.Tables[0].Rows.Count -1; i++  )
                {                    
                    sCategory=ds1.Tables[0].Rows[i]["ReportGroup"].ToString();

                    if (sCategory != sOldCategory )
                    {
                         sOldCategory=sCategory;
                         DataRow dr1;
                         dr1=ds1.Tables[0].NewRow();
                         // The marker holds the group text plus a font tag containing a
                         // non-breaking space, and SubHead in ReportDesc, which SetItem looks for;
                         // its other columns stay empty.
                         dr1["ReportGroup"] = ds1.Tables[0].Rows[i]["ReportGroup"].ToString()+@"<font>&nbsp;</font>";
                         dr1["ReportDesc"]="SubHead";
                         ds1.Tables[0].Rows.InsertAt(dr1,i);
                         i++;
                    }
                    
               }
                



                dg.DataSource = ds1;
                dg.DataBind();
                ds1.Dispose();

            }        
        
        }

        /// <summary>
        /// Runs for each grid item. When cell 7 reads SubHead, cell 0 takes the bold group text
        /// from cell 1, cells 1 to 6 are hidden and cell 0 spans six columns on a grey background.
        /// Other rows are left as bound.
        /// </summary>
        public void SetItem(Object sender, DataGridItemEventArgs e)
        {
            if (e.Item.Cells[7].Text.Equals("SubHead") )
            {
                e.Item.BackColor = Color.FromName("#d2d2d2");
                e.Item.Cells[0].Text = "<b>" + e.Item.Cells[1].Text;
                e.Item.Cells[0].Height = 24;
                e.Item.Cells[0].Style.Add("border-bottom", "1px solid black");
                e.Item.Cells[1].Visible = false ;
                e.Item.Cells[2].Visible = false ;
                e.Item.Cells[3].Visible = false ;
                e.Item.Cells[4].Visible = false ;
                e.Item.Cells[5].Visible = false ;
                e.Item.Cells[6].Visible = false ;
                
                e.Item.Cells[0].ColumnSpan = 6;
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
            this.cmdAdd.Click += new System.EventHandler(this.cmdAdd_Click);
            this.Load += new System.EventHandler(this.Page_Load);

        }
        #endregion

        private void cmdAdd_Click(object sender, System.EventArgs e)
        {
            // documents_add.aspx uses p to tag the new row and to come back here.
            Response.Redirect("documents_add.aspx?p=" + Request["p"] + "&pname=" + sTabName);
        }
    }
}
