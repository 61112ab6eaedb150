/*
 * Lists company news items newest first and handles the list's query-string actions. A request
 * with fn=delete removes the item named by ID before the list is read, so the grid already leaves
 * it out; fn=added and fn=updated, sent by the add and edit pages when they redirect back, only
 * show an alert.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MySql.Data.MySqlClient;

namespace IntranetAdmin
{
    /// <summary>
    /// Summary description for content_companynews.
    /// </summary>
    public class content_companynews : System.Web.UI.Page
    {
        protected System.Web.UI.WebControls.Button cmdAdd;
        protected System.Web.UI.WebControls.DataGrid dg;

        private void Page_Load(object sender, System.EventArgs e)
        {
            clsDatabaseStuff clsDatabase = new clsDatabaseStuff();
            string sSQL = "";

            // Runs on any request carrying fn=delete, postback or not; ID goes to the statement as
            // a parameter, and an ID that matches no row deletes nothing.
            if (Request["fn"] != null && Request["fn"] == "delete")
            {
                sSQL = "DELETE FROM content_companynews WHERE NewsID = @ID";
                clsDatabase.ExecuteSQL(sSQL, new MySqlParameter("@ID", Request["ID"]));
            }

            if (Request["fn"] != null && Request["fn"] == "added")
                Response.Write("<script>alert('News item added!')</script>");

            if (Request["fn"] != null && Request["fn"] == "updated")
                Response.Write("<script>alert('News item updated!')</script>");

            // The grid is bound only on first load; postbacks do not query again.
            if (!IsPostBack)
            {
                sSQL = "SELECT NewsID,NewsDate,NewsText"
                    + "   FROM content_companynews"
                    + " ORDER BY NewsDate DESC";
                MySql.Data.MySqlClient.MySqlDataReader drNews = clsDatabase.FillDataReader(sSQL);
                dg.DataSource = drNews;
                dg.DataBind();
                // The reader was opened with CommandBehavior.CloseConnection, so closing it also
                // closes its connection.
                drNews.Close();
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
            // Passes the incoming userid query value on to the add page unchanged.
            Response.Redirect("companynews_add.aspx?userid=" + Request["userid"]);
        }
    }
}
