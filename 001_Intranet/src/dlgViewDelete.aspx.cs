/*
 * Deletes one of a user's views and the portals placed on it, then sends the opener's main frame
 * to the nearest remaining view below it. The view number comes from the vw query value. After
 * both deletes, the highest ViewID lower than it is looked up, falling back to 0 when there is
 * none. That value is passed back as vw with fn=delete.
 */
namespace Intranet
{
    using System;
    using System.Web;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    
    using MySql.Data.MySqlClient;

    public partial class dlgViewDelete : System.Web.UI.Page
    {
        protected System.Web.UI.WebControls.Button cmdSave;
        protected System.Web.UI.WebControls.Button cmdDelete;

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
            this.Load += new System.EventHandler(this.Page_Load);
            this.cmdDelete.Click += new System.EventHandler(this.cmdDelete_Click);

        }
        #endregion

        private void cmdDelete_Click(object sender, System.EventArgs e)
        {
            clsDatabaseStuff oDS = new clsDatabaseStuff();
            MySqlDataReader dr;

            String UserID = Request["UserID"];
            string quote = '"'.ToString();
            string sqlStmt;
            int firstView; 

            // Convert.ToInt16 returns 0 for a null vw and throws on non-numeric text, so a missing
            // vw targets ViewID 0.
            sqlStmt = "DELETE FROM user_views WHERE UserID = '" + SqlText(UserID) + "' AND ViewID = " + Convert.ToInt16(Request["vw"]);
            oDS.ExecuteSQL(sqlStmt);

            // Portal rows on the view are removed in a separate statement after the view row.
            sqlStmt = "DELETE FROM user_portals WHERE UserID = '" + SqlText(UserID) + "' AND ViewID = " + Convert.ToInt16(Request["vw"]);
            oDS.ExecuteSQL(sqlStmt);

            // Sorted descending so the first row is the nearest lower view; deleting view 5 when
            // views 1, 2 and 7 remain yields 2.
            sqlStmt = "SELECT ViewID FROM user_views WHERE UserID = '" + SqlText(UserID) + "'" +
                " AND ViewID < " + Convert.ToInt16(Request["vw"]) +
                " ORDER BY  ViewID DESC ";

            dr = oDS.FillDataReader(sqlStmt);
            // finally closes the reader even if reading or converting throws.
            try
            {
                firstView = dr.Read() ? Convert.ToInt16(dr["ViewID"]) : 0;
            }
            finally
            {
                dr.Close();
            }


            // firstView is an int and is appended unencoded; the other query values pass through
            // ScriptQueryValue.
            Response.Write("<script>opener.parent.fr_main.location='content_myviews.aspx?Key=" + ScriptQueryValue(Request["Key"]) + "&UserID=" + ScriptQueryValue(UserID) + "&Colors=" + ScriptQueryValue(Request["Colors"]) + "&fn=delete&vw=" + firstView + "';window.close()</script>");
            
        }

        private static string SqlText(string value)
        {
            // Escapes text for a MySQL single-quoted literal by doubling backslashes, then single
            // quotes. Null stays null.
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
