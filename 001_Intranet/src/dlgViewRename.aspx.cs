/*
 * Renames a user's view while keeping its "~s~" prefix. First load reads ViewDesc, records in
 * ViewState whether it starts with that prefix, and shows the text without it. Saving writes the
 * typed text back as ViewDesc, re-adding the prefix when the flag is Y, plus a space-stripped copy
 * as ViewName. It then reloads the opener's fr_main frame with fn=rename.
 */
namespace Intranet
{
    using System;
    using System.Web;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    
    using MySql.Data.MySqlClient;

    public partial class view_rename : System.Web.UI.Page
    {
        protected System.Web.UI.WebControls.TextBox txtNewView;
        protected System.Web.UI.WebControls.Button cmdSave;

        void Page_Load(object sender, System.EventArgs e)
        {
            if (!IsPostBack)
            {
                clsDatabaseStuff oDS = new clsDatabaseStuff();
                MySqlDataReader dr;
                string UserID = Request["UserID"];

                // A missing or non-numeric vw becomes NULL, which matches no row.
                string sqlStmt = "SELECT ViewDesc FROM user_views where UserID = '" + SqlText(UserID) + "' AND ViewID = " + SqlNumber(Request["vw"]);
                dr = oDS.FillDataReader(sqlStmt);
                dr.Read();

                // do we have a secure view? Because hidden views are indicated 
                // by the ~s~ character preceding ViewDesc, we need to replace it
                // for all functionality to work, but we also need to remember whether
                // the view is secure, so we check the ViewSecure ViewState before 
                // saving

                if (dr["ViewDesc"].ToString().StartsWith("~s~"))
                    ViewState["ViewSecure"] = "Y";
                else
                    ViewState["ViewSecure"] = "N";

                // Replace removes every occurrence, not only the leading one; ~s~A~s~B is shown as
                // AB.
                txtNewView.Text = dr["ViewDesc"].ToString().Replace("~s~","");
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
            this.cmdSave.Click += new System.EventHandler(this.cmdSave_Click);
            this.Load += new System.EventHandler(this.Page_Load);

        }
        #endregion

        private void cmdSave_Click(object sender, System.EventArgs e)
        {
            clsDatabaseStuff oDS = new clsDatabaseStuff();
            String UserID = Request["UserID"];
            string quote = '"'.ToString();
            string sqlStmt = "";

            // ViewSecure is set only on the first load, so saving depends on that load's ViewState
            // coming back with the postback.
            if (ViewState["ViewSecure"].ToString() == "Y")
            {
                // A prefixed view typed as "Q3 Plan" saves ViewName Q3Plan and ViewDesc ~s~Q3
                // Plan.
                sqlStmt = "UPDATE user_views SET ViewName = '" + SqlText(txtNewView.Text.Replace(" ", "")) + "',ViewDesc='~s~" +
                            SqlText(txtNewView.Text) + "' " +
                            "WHERE UserID = '" + SqlText(UserID) + "' " +
                            "AND ViewID = " + SqlNumber(Request["vw"]);
            }
            else
            {
                // A view without the prefix is saved without it.
                sqlStmt = "UPDATE user_views SET ViewName = '" + SqlText(txtNewView.Text.Replace(" ", "")) + "',ViewDesc='" +
                            SqlText(txtNewView.Text) + "' " +
                            "WHERE UserID = '" + SqlText(UserID) + "' " +
                            "AND ViewID = " + SqlNumber(Request["vw"]);
            }
            

            // The update is keyed on both UserID and ViewID, so only this user's view changes.
            oDS.ExecuteSQL(sqlStmt);

            // The original vw is echoed back encoded so the target page opens the renamed view.
            Response.Write("<script>opener.parent.fr_main.location='content_myviews.aspx?Key=" + ScriptQueryValue(Request["Key"]) + "&UserID=" + ScriptQueryValue(UserID) + "&Colors=" + ScriptQueryValue(Request["Colors"]) + "&fn=rename&vw=" + ScriptQueryValue(Request["vw"]) + "';window.close()</script>");
        }

        private static string SqlText(string value)
        {
            if (value == null)
                return null;
            // Escapes text for a MySQL single-quoted literal by doubling backslashes, then single
            // quotes. Null stays null.
            return value.Replace("\\", "\\\\").Replace("'", "''");
        }

        private static string SqlNumber(string value)
        {
            // Returns the parsed long as text, or the literal NULL for anything that does not
            // parse.
            long number;
            if (long.TryParse(value, out number))
                return number.ToString();
            return "NULL";
        }

        private static string ScriptQueryValue(string value)
        {
            // URL-encodes first, then escapes for a single-quoted script string.
            return HttpUtility.JavaScriptStringEncode(HttpUtility.UrlEncode(value));
        }
    }
}
