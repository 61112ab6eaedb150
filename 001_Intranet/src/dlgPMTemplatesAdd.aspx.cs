/*
 * Creates a new project type from a pop-up dialog and saves its task list. cmdSave_Click inserts
 * the type name into workflow_requesttype, reads back the new id by that name, then inserts one
 * pm_projecttasks row for each non-blank posted field txt1..txtN, where N is taken from the hidden
 * hdnCount field. If the first insert fails, the user sees a "Project Type already exists!" alert
 * and the request ends. On success the opener's fr_modPMClients frame is reloaded and the dialog
 * closes.
 */
namespace Intranet
{
    using System;
    using System.Web;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using ChartDirector;
    using MySql.Data.MySqlClient;

    public partial class dlgPMTemplatesAdd : System.Web.UI.Page

    {
        protected System.Web.UI.WebControls.TextBox txtRequestType;
        protected System.Web.UI.WebControls.Button cmdCancel;
        protected System.Web.UI.WebControls.Button cmdSave;
        protected System.Web.UI.WebControls.Literal litTasks;
        /// <summary>
        /// Holds how many task input boxes the client page has rendered; cmdSave_Click loops only
        /// up to this value, so boxes numbered beyond it are never read.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlInputHidden hdnCount;

        void Page_Load(object sender, System.EventArgs e)
        {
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
            this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
            this.cmdSave.Click += new System.EventHandler(this.cmdSave_Click);
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion

        private void cmdCancel_Click(object sender, System.EventArgs e)
        {
            // Cancel only emits a script that closes the pop-up; nothing is written to the
            // database.
            Response.Write("<script>window.close();</script>");
        }

        private void cmdSave_Click(object sender, System.EventArgs e)
        {
            string sqlStmt = "";
            clsDatabaseStuff oDS = new clsDatabaseStuff();

            // Convert.ToInt16 throws on empty or non-numeric text and on values above 32767.
            int numControls = Convert.ToInt16(hdnCount.Value);

            // Single quotes are stripped rather than escaped, so O'Neil is stored as ONeil; the
            // lookup below strips them the same way so both statements use the same name.
            sqlStmt = "insert into workflow_requesttype(requesttype) values('" + txtRequestType.Text.Replace("'", "") + "')";

            try
            {
                oDS.ExecuteSQL(sqlStmt);
            }
            catch (Exception ee)
            {
                // Any exception from the insert produces this message, not only a duplicate name;
                // Response.End stops the request so no task rows are written.
                Response.Write("<script>alert('Project Type already exists!');history.go(-1)</script>");
                Response.End();
            }
            

            // The new id is found by name, so this step relies on the stored name matching exactly
            // what was just inserted.
            sqlStmt = "select id from workflow_requesttype where requesttype = '" + txtRequestType.Text.Replace("'", "") + "'";
            MySqlDataReader dr = oDS.FillDataReader(sqlStmt);
            dr.Read();
            string projectID = dr["id"].ToString();
            dr.Close();

            for (int i = 1; i <= numControls; i++)
            {
                // Fields removed on the client are absent from the request and blank ones are
                // skipped, so gaps in the numbering such as txt1, txt3 are handled.
                if (Request["txt" + i] != null && Request["txt" + i].Trim() != "")
                {
                    sqlStmt = "insert into pm_projecttasks(ProjectID,TaskDesc)  values('" + projectID + "','" + Request["txt" + i].Replace("'", "") + "')";
                    try
                    {
                        // A failing task insert is ignored and the loop moves on to the next
                        // field.
                        oDS.ExecuteSQL(sqlStmt);
                    }
                    catch (Exception ee)
                    {
                    }
                }
            }

            
            // userid goes through ScriptQueryValue so it can sit inside the single-quoted script
            // string as a query value.
            Response.Write("<script>opener.document.frames['fr_modPMClients'].location.href='modPMClients.aspx?userid="+ScriptQueryValue(Request["userid"]) + "';window.close()</script>");
        }

        private static string ScriptQueryValue(string value)
        {
            // URL-encoding runs first to make the value a valid query component, then
            // JavaScriptStringEncode escapes the result for a quoted script literal; for example
            // a&b becomes a%26b.
            return HttpUtility.JavaScriptStringEncode(HttpUtility.UrlEncode(value));
        }
    }
}
