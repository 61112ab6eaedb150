/*
 * Lists quick links for the user named by the UserID request value and binds them to a repeater on
 * every request. Page_Load first checks admin_security for that user under PortalID 18; a match
 * gets every link, while anyone else gets unrestricted links plus restricted ones granted in
 * user_quicklinks_access, minus any listed in user_quicklinks_exclude.
 */
namespace Intranet
{
	using System;
	using System.Web;
	using System.Web.Mail;
	using System.Web.Security;
	using System.Web.UI;
	using System.Web.UI.HtmlControls;
	using System.Web.UI.WebControls;
	using MySql.Data.MySqlClient;
    public class modQuickLinks : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.Repeater rptQuickLinks;

        private void Page_Load(object sender, System.EventArgs e)
        {
            string sqlStmt;
            MySqlDataReader objRst;
            string strDQ = "" + (char) 34;
            clsDatabaseStuff objData = new clsDatabaseStuff();
            // Request's indexer looks the key up across the request collections; a missing value
            // becomes an empty string, which is escaped before use in the SQL literals below.
            string strUserID = MySqlHelper.EscapeString(Request["UserID"] + "");

            sqlStmt = "SELECT UserID FROM admin_security WHERE UserID='" + strUserID + "' AND PortalID = 18";
            objRst = objData.FillDataReader(sqlStmt);
            string fAccess = "";
            // Any returned row grants the full list; the row's contents are not read.
            if (objRst.Read())
                fAccess = "Y";
            else
                fAccess = "N";
            objRst.Close();

            // The full list cuts descriptions to their first 50 characters, sorts by description
            // and returns no group column, while the per-user list below sorts by group, then
            // description.
            if (fAccess == "Y")
                sqlStmt = "SELECT QuickLinkID,Substring(QuickLinkDesc,1,50) As QuickLinkDesc,QuickLinkURL FROM content_quicklinks order by QuickLinkDesc";
            else
                sqlStmt = "select quicklinkurl,content_quicklinks.QuickLinkID,content_quicklinks.QuickLinkGroup,content_quicklinks.QuickLinkDesc from   content_quicklinks LEFT JOIN user_quicklinks_exclude ON user_quicklinks_exclude.QuickLinkID=content_quicklinks.QuickLinkID and user_quicklinks_exclude.UserID='" + strUserID + "' WHERE    (restricted='N' OR (Restricted='Y' AND content_quicklinks.QuickLinkID IN(SELECT QuickLinkID FROM     user_quicklinks_access WHERE user_quicklinks_access.UserID = '" + strUserID + "'))) and content_quicklinks.QuickLinkID NOT IN(SELECT QuickLinkID FROM user_quicklinks_exclude WHERE user_quicklinks_exclude.UserID = '" + strUserID + "') ORDER By QuickLinkGroup,QuickLinkDesc";
			// In the per-user query it is the NOT IN subquery that removes the excluded links.
			objRst = objData.FillDataReader(sqlStmt);
            
			// The repeater reads rows straight from the open reader during DataBind, so the reader
			// is closed only after binding.
			rptQuickLinks.DataSource = objRst;
			rptQuickLinks.DataBind();
			objRst.Close();
        }

        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            InitializeComponent();
            base.OnInit(e);
        }
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
            this.Load += new System.EventHandler(this.Page_Load);
		}
	}
}
