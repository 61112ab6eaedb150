/*
 * Lists project types and acts on the fn query value. fn=added and fn=edited only show an alert.
 * fn=delete removes the workflow_requesttype row with the given ID and then its pm_projecttasks
 * rows, before the grid is bound. On first load the grid dg is bound to a reader over all types
 * ordered by name, and Add redirects to dlgPMTemplatesAdd carrying the user id.
 */
namespace Intranet
{
    using System;
    using System.Web;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using ChartDirector;
    using MySql.Data.MySqlClient;

    public partial class dlgPTemplates : System.Web.UI.Page
    {
        protected System.Web.UI.WebControls.Label lblProjectName;
        protected System.Web.UI.WebControls.TextBox txtTaskDesc;
        protected System.Web.UI.WebControls.CheckBox chkChangeOrder;
        protected System.Web.UI.WebControls.DropDownList Dropdownlist1;
        protected System.Web.UI.WebControls.DropDownList lstProjectType;
        protected System.Web.UI.WebControls.Button Button1;
        protected System.Web.UI.WebControls.Button cmdAdd;
        protected System.Web.UI.WebControls.DataGrid dg;

        void Page_Load(object sender, System.EventArgs e)
        {
            string sqlStmt  = "";
            clsDatabaseStuff oDS = new clsDatabaseStuff();

            // The three fn checks are independent and run on every request, postbacks included.
            if (Request["fn"] != null)
            {
                if (Request["fn"] == "added")
                    Response.Write("<script>alert('Project Type added!')</script>");
            }

            if (Request["fn"] != null)
            {
                if (Request["fn"] == "edited")
                    Response.Write("<script>alert('Project Type updated!')</script>");
            }

            if (Request["fn"] != null)
            {
                if (Request["fn"] == "delete")
                {
                    // The type row is deleted first and its tasks second, as two separate
                    // statements with no transaction around them.
                    sqlStmt = "DELETE FROM workflow_requesttype WHERE  ID = '" + SqlText(Request["ID"]) + "'";
                    oDS.ExecuteSQL(sqlStmt);
                    sqlStmt = "DELETE FROM pm_projecttasks WHERE  ProjectID = '" + SqlText(Request["ID"]) + "'";
                    oDS.ExecuteSQL(sqlStmt);
                }
            }

            // The grid is queried and bound only on the first request.
            if (!IsPostBack)
            {
                sqlStmt = "select id,RequestType from workflow_requesttype order by requesttype";
                MySqlDataReader dr = oDS.FillDataReader(sqlStmt);
                // The grid binds straight to the open reader, which must stay open until DataBind
                // has read every row; it is closed afterwards.
                dg.DataSource = dr;
                dg.DataBind();
                dr.Close();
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
            // Response.Redirect ends the current response and sends the browser to the add dialog.
            Response.Redirect("dlgPMTemplatesAdd.aspx?userid=" + Request["UserID"]);
        
        }

        /// <summary>
        /// Escapes text for a MySQL single-quoted literal by doubling backslashes, then single
        /// quotes. Null stays null.
        /// </summary>
        private static string SqlText(string value)
        {
            if (value == null)
                return null;
            return value.Replace("\\", "\\\\").Replace("'", "''");
        }
    }
}
