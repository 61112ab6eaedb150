/*
 * Lists every photo in content_photoalbum as a linked thumbnail, grouped under a header bar per
 * PhotoGroup, by appending HTML to the litForms Literal on the first request. Rows arrive ordered
 * by group and then name, so a header is emitted whenever the group value changes. Clicking a
 * thumbnail calls the page script popImage with the file path and a caption, which JsEncode
 * prepares for their place inside the href attribute.
 */
namespace Intranet
{
	using System;
	using System.ComponentModel;
	using System.Web;
	using System.Web.SessionState;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using  MySql.Data.MySqlClient;
	using  System.Drawing.Imaging;

	public class modPhotoAlbum : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Literal litForms;
		protected System.Web.UI.HtmlControls.HtmlForm Form1;

		public bool ThumbnailCallback()
		{
			return false;
		}

		private static string JsEncode(string s)
		{
			// popImage writes the value as HTML, from a JS string, inside the href attribute
			return HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(HttpUtility.HtmlEncode(s)));
		}

		#region " Windows Form Designer generated code "

		private void Page_Load(object sender, System.EventArgs e)
		{
			if (!this.IsPostBack){

				MySqlDataReader DataReader; //This is the actual recordset used to retrieve the data.
				clsDatabaseStuff DBActions = new clsDatabaseStuff();
				string SQLCommand = "SELECT PhotoID,PhotoLoc ,PhotoGroup,PhotoDesc FROM content_photoalbum ORDER BY PhotoGroup,PhotoName";
				DataReader = DBActions.FillDataReader(SQLCommand);
				string grp = "";
				// Starts as a value the first row's group is compared against, so the first row
				// opens a header unless its group is literally named "nothing".
				string prevgrp= "nothing";
				string tmpRowHTML="";
				string dblQuotes = Convert.ToString('"');
				int rc=0;
				string desc="";
				while (DataReader.Read()){
					grp =  DataReader["PhotoGroup"].ToString();
					if (grp != prevgrp){
						tmpRowHTML = "<table width=99% cellspacing=0 cellpadding=0><tr height=20 bgColor='#e0e7fb'><td  style='BORDER-TOP: white 1px solid; BORDER-LEFT: medium none; BORDER-BOTTOM: 1px inset' class=border2 align='left'  colSpan='2'>&nbsp;<font face=verdana size=1> " + HttpUtility.HtmlEncode(DataReader["PhotoGroup"].ToString()) + "</b></td></tr></table>";
						prevgrp = grp;
						grp = DataReader["PhotoGroup"].ToString();
						litForms.Text = litForms.Text + tmpRowHTML;
					}
					// Counts photos; it stays zero only when the query returned no rows, and then
					// the whole output is replaced by a notice.
					rc++;
					// An empty PhotoDesc falls back to the caption "Photo Album".
					if (DataReader["PhotoDesc"].ToString()  == ""){
						desc = "Photo Album";					
					}else{
						desc = DataReader["PhotoDesc"].ToString()  ;	
					}
					tmpRowHTML = "<span ><a href=" + dblQuotes + "javascript:popImage('PhotoAlbum/" +  JsEncode(DataReader["PhotoLoc"].ToString())  + "','" + JsEncode(desc) + "')" + dblQuotes + ">" + "<img  border=1 width=70 height=50 src=" + dblQuotes + "PhotoAlbum/" +  HttpUtility.HtmlEncode(DataReader["PhotoLoc"].ToString()) + dblQuotes + "></a>&nbsp;</span>";
					litForms.Text = litForms.Text + tmpRowHTML;

				}
				DataReader.Close();
				if (rc == 0){
					litForms.Text = "<table cellpadding=4 width=100%><tr><td><font style='font-family:verdana;font-size:11px;color:black'>No photos have been added to the album. Check back soon...</font></td></tr></table>";
				}

			}
		}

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
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
