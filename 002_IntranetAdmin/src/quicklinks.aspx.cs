/*
 * Lists quick links with the highest ID first, deletes one when fn=delete, and shows an alert for
 * fn=added or fn=updated. The grid is bound straight to a data reader.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;using MySql.Data.MySqlClient;

namespace IntranetAdmin
{
	public class content_quicklinks : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Button cmdAdd;
		protected System.Web.UI.WebControls.DataGrid dg;
	
		private void Page_Load(object sender, System.EventArgs e)
		{
			clsDatabaseStuff db = new clsDatabaseStuff();
			string mstrSql="";
			// The delete runs before the list is read, so the removed link is not shown.
			if(Request["fn"]!=null && Request["fn"]=="delete")
			{
				mstrSql = "DELETE FROM content_quicklinks WHERE QuickLinkID = '" + Request["ID"].Replace("\\", "\\\\").Replace("'", "''") + "'" ;
				db.ExecuteSQL(mstrSql);
			}

			if(Request["fn"]!=null && Request["fn"]=="added")
				Response.Write("<script>alert('Quick Link added!')</script>");
			
			if(Request["fn"]!=null && Request["fn"]=="updated")
				Response.Write("<script>alert('Quick Link updated!')</script>");
			
			if (!IsPostBack)
			{
				MySqlDataReader mdr;

				// MySQL Substring counts from 1, so the description and URL are cut to their first
				// 50 characters.
				mdr=db.FillDataReader("SELECT QuickLinkID,Substring(QuickLinkDesc,1,50) As QuickLinkDesc,SubString(QuickLinkURL,1,50) As QuickLinkURL   FROM content_quicklinks ORDER BY QuickLinkID DESC"); 
			
				dg.DataSource = mdr;
				dg.DataBind();
				// The reader stays open while DataBind runs and is closed only afterwards.
				mdr.Close();
			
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
			Response.Redirect("quicklinks_add.aspx");
		}
	}
}
