using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using MySql.Data.MySqlClient;
namespace Intranet
{
	/// <summary>
	/// Summary description for modForms.
	/// </summary>
	public class modForms : System.Web.UI.Page
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.Literal litForms;
	
		private void Page_Load(object sender, System.EventArgs e)
		{
			//// have to select each piece of data, just using * brings back messed up entries

			/// only load on first page load not postbacks
			if (!this.IsPostBack)
			{
				MySqlDataReader dr; 
				clsDatabaseStuff dbs = new clsDatabaseStuff();
				//SQL string, brings back all files for all groups. thats how the app deals with its tab structure
				string strSQL = "SELECT DocumentID,DocumentName,DocumentLoc ,DocumentGroup,DocumentDesc FROM content_formsdocs ORDER BY DocumentGroup,DocumentName";
				//get data
				dr = dbs.FillDataReader(strSQL);

				// grp starts as "nothing" so that the first document row opens a group header.
				string grptmp="";
				string grp="nothing";
				string lstr="";
				int numrows=0;
				string sColor="#E7E7E7";
				//loop thru results
				while (dr.Read())
				{
					// Rows arrive sorted by DocumentGroup, so each group is contiguous and a
					// header is written only when the value changes.
					grptmp=dr["DocumentGroup"].ToString();
					//check for new group, then display new 
					if (grptmp !=grp ) 
					{
						//craete html that draws the tab
						lstr="<tr height=20 bgColor='#e0e7fb'><td  style='BORDER-TOP: white 1px solid; BORDER-LEFT: medium none; BORDER-BOTTOM: 1px inset' class=border2 align='left'  colSpan='2'>&nbsp;<font face=verdana size=1> "+ AttrEncode(dr["DocumentGroup"].ToString()) + "</b></td></tr>";
						grp=grptmp;
						grptmp=dr["DocumentGroup"].ToString();
						//return it to the screen
						litForms.Text = litForms.Text + lstr;
					}
					// create html for the link
					numrows+=1;
					// numrows counts documents, not headers, so zero means the query returned no
					// rows at all.
					sColor="#f6f6f6";
					// Every text value goes through AttrEncode because the attributes here are
					// single-quoted.
					lstr ="<tr bgColor='#f6f6f6'><td width=10 bgColor=" + sColor + " \talign='middle' valign=top><IMG  alt='' src='graphics/tabs.gif'  border='0'></td><td width=100% bgColor= " +
								sColor + " ><a title='" + AttrEncode(dr["DocumentDesc"].ToString())  + "' target=_blank href='Documents/" + AttrEncode(dr["DocumentLoc"].ToString())  + "' " +
								"style='color:blue;text-decoration:underline'>" + AttrEncode(dr["DocumentName"].ToString()) + "</a></td></tr>";
					//return it to the screen
					litForms.Text = litForms.Text + lstr;
				}
				// With no rows, the whole literal is replaced by the empty-album message.
				dr.Close();
				//if no data to display
				if ( numrows == 0 )
					litForms.Text = "<table cellpadding=4 width=100%><tr><td><font style='font-family:verdana;font-size:11px;color:black'>No forms or documents have been added to the album. Check back soon...</font></td></tr></table>";
			}

		}

		/// <summary>
		/// This HTML-encodes the value and writes single quotes as &amp;#39;, so a value cannot end
		/// a single-quoted attribute early.
		/// </summary>
		private static string AttrEncode(string s)
		{
			return HttpUtility.HtmlEncode(s).Replace("'", "&#39;");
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
