/*
 * Adds a named view for a user. cmdSave_Click takes the user's highest ViewID and adds one. It
 * inserts a user_views row whose ViewName is the typed text with spaces removed and whose ViewDesc
 * is the text as typed. It then points the opener's fr_main frame at content_myviews.aspx with
 * fn=add and the new view number, and closes the dialog.
 */
namespace Intranet
{
    using System;
    using System.Web;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using ChartDirector;
    using MySql.Data.MySqlClient;

    public partial class dlgViewAdd : System.Web.UI.Page

    {
        protected System.Web.UI.WebControls.TextBox txtNewView;
        protected System.Web.UI.WebControls.Button cmdSave;

        void Page_Load(object sender, System.EventArgs e)
        {
            ;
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
            string sqlStmt;
            string UserID = Request["UserID"];

            MySqlDataReader dr;
            clsDatabaseStuff oDS = new clsDatabaseStuff();
            string quote = '"'.ToString();

            // Just add to the Next ViewID

            sqlStmt = "SELECT Max(ViewID) FROM user_views where UserID = '" + SqlText(UserID) + "'";
            dr = oDS.FillDataReader(sqlStmt);
            dr.Read();
            // MAX over no rows returns a single NULL, so a user's first view gets 1; if the
            // current maximum is 3, the new view gets 4. Convert.ToInt16 limits the value to
            // 32767.
            int newViewID = (dr.IsDBNull(0) ? 0 : Convert.ToInt16(dr[0])) + 1;
            dr.Close();

            sqlStmt = "INSERT INTO user_views(UserID,ViewID,ViewName,ViewDesc) " +
                        "VALUES('" + SqlText(UserID) + "'," + newViewID + ",'" +
                        SqlText(txtNewView.Text.Replace(" ", "")) + "'," +
                        "'" + SqlText(txtNewView.Text) + "')";

            oDS.ExecuteSQL(sqlStmt);

            // Key, UserID and Colors are passed through encoded; vw is an int and is appended as
            // is.
            Response.Write("<script>opener.parent.fr_main.location='content_myviews.aspx?Key=" + ScriptQueryValue(Request["Key"]) + "&UserID=" + ScriptQueryValue(UserID) + "&Colors=" + ScriptQueryValue(Request["Colors"]) + "&fn=add&vw=" + newViewID + "';window.close()</script>");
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

        private static string ScriptQueryValue(string value)
        {
            // URL-encodes first, then escapes for a single-quoted script string.
            return HttpUtility.JavaScriptStringEncode(HttpUtility.UrlEncode(value));
        }
    }
}
