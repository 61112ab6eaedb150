/*
 * Copies the admin user's portal layout for one view (vw, default 1) to other users, in three
 * steps. First it reads each admin portal on the view and updates that portal's position and size
 * on the same view for every user except two fixed ids. Next it deletes every user's portals on
 * the view that admin does not have. Finally, for each non-admin user, it inserts copies of the
 * admin portals that user lacks. The dialog then closes.
 */
namespace Intranet
{
    using System;
    using System.Web;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;

    using MySql.Data.MySqlClient;

    public partial class dlgViewSave : System.Web.UI.Page
    {
        protected System.Web.UI.WebControls.Button cmdDelete;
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
            this.Load += new System.EventHandler(this.Page_Load);
            this.cmdSave.Click += new System.EventHandler(this.cmdSave_Click);

        }
        #endregion

        private void cmdSave_Click(object sender, System.EventArgs e)
        {

            string sqlString = "";
            clsDatabaseStuff oDS = new clsDatabaseStuff();

            string userid = "admin";
            string ViewID;
            MySqlDataReader dr;
            string portalnums = "";


            // Only a missing vw defaults to 1; a vw that is present but not numeric becomes NULL,
            // so every query on the view matches nothing.
            if (Request["vw"] == null)
                ViewID = "1";
            else
                ViewID = SqlNumber(Request["vw"]);   


            sqlString = "select viewid,portalid,x,y,width,height,portalname from user_portals where userid='admin' and ViewID = " + ViewID;
            
            dr = oDS.FillDataReader(sqlString);

            while (dr.Read())
            {
                string pid = dr["portalid"].ToString();
                string x = dr["x"].ToString();
                string y = dr["y"].ToString();
                string wid = dr["width"].ToString();
                string hei = dr["height"].ToString();
                string pname = dr["portalname"].ToString();

                // The admin row also matches and is rewritten with its own values; the coordinates
                // read as text are placed unquoted into the statement.
                sqlString = "update user_portals set x=" + x + ",y=" + y + ",width=" + wid + ",height=" + hei + " where (userid <> 'guestbanker1280x768' and userid <> 'guestsupervisor1280x768') and  portalid = " + pid + " and viewid =" + ViewID + "";
                oDS.ExecuteSQL(sqlString);
                // Builds a comma list of the admin's portal ids, for example 3,7,9, with a
                // trailing comma.
                portalnums= portalnums + pid + ",";
            }
            dr.Close();
            if (portalnums.Length > 0)
            {
                // Drops the trailing comma, giving 3,7,9 for the NOT IN list; when admin has no
                // portals on the view, nothing is deleted.
                portalnums = portalnums.Substring(0, portalnums.Length - 1);

                // Applies to every user on the view, admin included, but all of admin's portals
                // are in the list.
                sqlString = "delete from user_portals where viewid=" + ViewID + " and portalid not in(" + portalnums + ")";
                oDS.ExecuteSQL(sqlString);
            }

            
            // Every user except admin receives the copy.
            sqlString="select userid from user_info where userid <> 'admin'";
            dr = oDS.FillDataReader(sqlString);
            while (dr.Read())
            {
                string theuserid = dr["UserID"].ToString();
                // The subquery skips portal ids the user already has on the view, so saving again
                // adds no duplicates; if admin has 3, 7 and 9 and a user has 3, only 7 and 9 are
                // copied.
                sqlString = "insert into user_portals(UserID,viewid,portalid,x,y,width,height,portalname) " + 
                    "select '"+SqlText(theuserid)+"',viewid,portalid,x,y,width,height,portalname " +
                    "from user_portals where viewid="+ViewID+" and userid = 'admin' and " +
                    "portalid not in(select portalid from user_portals where viewid="+ViewID+" and userid='"+SqlText(theuserid)+"')";
                oDS.ExecuteSQL(sqlString);
            }
            dr.Close();
            // Closes the dialog without refreshing the opener.
            Response.Write("<script>window.close()</script>");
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
            long number;
            // Returns the parsed long as text, or the literal NULL for anything that does not
            // parse.
            if (long.TryParse(value, out number))
                return number.ToString();
            return "NULL";
        }
    }
}
