/*
 * Lets a user see and change the weather zip code stored in user_weatherzip, keyed by the UserID
 * request value. The first GET fills txtZip from the stored row or from a fixed default. The Save
 * click checks whether a row exists and then updates it or inserts one. It then reloads the
 * weather frame in the opener window and closes this popup.
 */
namespace Intranet
{
    using System;
    using System.Web;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
	
		
	
    public class dlgWeatherEdit : System.Web.UI.Page
    {
        protected System.Web.UI.WebControls.TextBox txtZip;
        protected System.Web.UI.WebControls.Button cmdSave;

        /// <summary>
        /// Doubles each backslash and then each single quote so the value fits inside a
        /// single-quoted MySQL literal; for example, it's becomes it''s. Null becomes an empty
        /// string.
        /// </summary>
        private static string EscapeSql(string value)
        {
            if (value == null)
                return "";
            return value.Replace("\\", "\\\\").Replace("'", "''");
        }

        private void Page_Load(object sender, System.EventArgs e)
        {
            string sqlStr;
            string strUID;
            MySql.Data.MySqlClient.MySqlDataReader dr;
            clsDatabaseStuff ds = new clsDatabaseStuff();

            strUID = EscapeSql(Request["UserID"]);
            
                        
            // Postbacks skip this block so that a zip typed into txtZip is not overwritten before
            // cmdSave_Click reads it.
            if (!IsPostBack)
            {
            
            string zip="";
            sqlStr = @"SELECT WeatherZipCode FROM user_weatherzip where UserID = '" + strUID + "'" ;
            dr = ds.FillDataReader(sqlStr);
            // With no row for this user the box shows the default 94111; nothing is stored until
            // Save is clicked.
            if (dr.Read())
                zip = dr[0].ToString();
            else
                zip = "94111";
            dr.Close();

                
                txtZip.Text = zip ;
                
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
            this.cmdSave.Click += new System.EventHandler(this.cmdSave_Click);
            this.Load += new System.EventHandler(this.Page_Load);

        }
        #endregion

        private void cmdSave_Click(object sender, System.EventArgs e)
        {
            string sqlStr,strUID;
            MySql.Data.MySqlClient.MySqlDataReader dr;
            clsDatabaseStuff ds = new clsDatabaseStuff();
            bool haveData = false;
            
            strUID = EscapeSql(Request["UserID"]);
            sqlStr = @"SELECT WeatherZipCode FROM user_weatherzip where UserID = '" + strUID + "'" ;
            dr = ds.FillDataReader(sqlStr);
            // Read only tests whether a row exists, and the reader is closed before ExecuteSQL
            // runs.
            if (dr.Read())            
                haveData = true;
            else
                haveData = false;
            dr.Close();
           
            // Quotes are stripped from the zip before the rest is escaped, so 9'4 is stored as 94.
            if (haveData)
                sqlStr = @"UPDATE user_weatherzip SET WeatherZipCode ='" + EscapeSql(txtZip.Text.Replace("'","")) + "' WHERE UserID = '" + strUID + @"'";
            else
                sqlStr = @"INSERT INTO user_weatherzip(UserID,WeatherZipCode) VALUES('" + strUID  + "','" + EscapeSql(txtZip.Text.Replace("'","")) + @"')" ;
            ds.ExecuteSQL(sqlStr);
                    
        
            // UrlEncode leaves apostrophes as they are, so they are swapped for %27 to keep the
            // single-quoted script string intact.
            Response.Write("<script>opener.document.frames['fr_modWeather'].location.href='modWeather.aspx?userid=" + HttpUtility.UrlEncode(Request["UserID"] ?? "").Replace("'", "%27") + "'</script>");
            Response.Write("<script>window.close()</script>");
        }
    }
}
