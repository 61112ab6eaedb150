using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Intranet;
using MySql.Data.MySqlClient;


namespace Intranet
{
	/// <summary>
	/// Summary description for set_mod.
	/// </summary>
	public class set_mod : System.Web.UI.Page
	{

		private static string EscapeSql(string value)
		{
			if (value == null)
				return "";
			return value.Replace("\\", "\\\\").Replace("'", "''");
		}

		private void Page_Load(object sender, System.EventArgs e)
		{			
			string strSQL = "";
			clsDatabaseStuff db = new clsDatabaseStuff();		
			MySqlDataReader rs;
			
			string strFn = Request["fn"];
			string strMod = Request["mod"];
			string strView = Request["viewID"];
			string strUser = Request["userID"]; 
			// the Key of content_myviews, whose layout saves call this page; only the admin's Portals menu adds and deletes
			if (db.KeyUser(Request["Key"]) != strUser || (strFn != "update" && strUser.ToUpper() != "ADMIN")) return;
			
			if (strFn=="delete")			
			{
				strSQL = "delete from user_portals where viewid = '" + EscapeSql(strView) + "' and userid='admin' and portalname  = '" + EscapeSql(strMod) + "'";				
				db.ExecuteSQL(strSQL);						
			}

			if (strFn=="add")
			{                
				strSQL = "select portalid,initheight,initwidth from portals where portalname='" + EscapeSql(strMod) + "'";
				rs = db.FillDataReader(strSQL);
				rs.Read();
				string ModID = rs["portalid"].ToString();
				string ModH = rs["initheight"].ToString();
				string ModW = rs["initwidth"].ToString();
				rs.Close();

				strSQL = "insert into user_portals(userid,viewid,portalid,x,y,height,width,portalname) values('admin','" + EscapeSql(strView) + "'," + ModID + "," + 350 + "," + 30 + "," + ModH + "," + ModW + ",'" + EscapeSql(strMod) + "')";				
				db.ExecuteSQL(strSQL);                                
			}			

			if (strFn=="update")
			{
																								
				strSQL = "update user_portals set x='" + EscapeSql(Request["x"]) + "',y='" + EscapeSql(Request["y"]) + "',height='" + EscapeSql(Request["h"]) + "',width='" + EscapeSql(Request["w"]) + "' where viewid = '" + EscapeSql(strView) + "' and userid='" + EscapeSql(strUser) + "' and portalname  = '" + EscapeSql(strMod) + "'";				
				db.ExecuteSQL(strSQL);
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
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
