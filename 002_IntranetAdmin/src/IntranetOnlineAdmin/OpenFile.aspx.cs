/*
 * Saves an uploaded image into the portal's /Intranet/TabContent/graphics/ folder, then writes a
 * script back to the browser. Page_Load does the upload when the query or form value fn is
 * "upload". In that case it puts the site-relative path into the first field of the opener
 * window's FileWindow form and closes the popup. The cmdSave button does the same save but then
 * calls the page script whatFile() instead.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace IntranetOnlineAdmin
{
	public class OpenFile : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Button cmdSave;
		protected System.Web.UI.HtmlControls.HtmlInputButton Submit1;
		protected System.Web.UI.HtmlControls.HtmlInputFile fileName;
		

		private void Page_Load(object sender, System.EventArgs e)
		{
			// Runs on every request, postbacks included, whenever fn equals "upload", before any
			// button click handler fires.
			if(Request["fn"]=="upload")
			{
				string strContainsQuote = "" + '"';
				string strContentType = fileName.PostedFile.ContentType.ToString();
				// GetFileName keeps only the last path segment, so a client path like
				// C:\pics\logo.gif is stored as logo.gif.
				string strFileName = System.IO.Path.GetFileName(fileName.PostedFile.FileName);
			
				fileName.PostedFile.SaveAs(IntranetAdmin.clsDatabaseStuff.MapPortalPath("/Intranet/TabContent/graphics/" + strFileName));
				//alert user of upload then return to other window
				Response.Write("<script>window.opener.FileWindow.document.forms[0].elements[0].value='/Intranet/TabContent/graphics/" + strFileName + "';window.close();</script>");
	
			}
	
			if (!IsPostBack)
			{
				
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
			
			string strContainsQuote = "" + '"';
			string strContentType = fileName.PostedFile.ContentType.ToString();
			string strFileName = System.IO.Path.GetFileName(fileName.PostedFile.FileName);
			fileName.PostedFile.SaveAs(IntranetAdmin.clsDatabaseStuff.MapPortalPath("/Intranet/TabContent/graphics/" + strFileName));
			
			int iFileSize = 0;
			int iLength = 0, iCounter = 0;

			// Only the page's own whatFile() script is called; no path is passed back to the
			// opener here.
			Response.Write("<script>whatFile()</script>");
			
		}

	

		
		
	}
}
