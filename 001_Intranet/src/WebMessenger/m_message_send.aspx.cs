using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;


namespace WebMessenger
{
	/// <summary>
	/// Summary description for m_message_send.
	/// </summary>
	public class m_message_send : System.Web.UI.Page
	{
		/// <summary>
		/// Takes the first free slot counting from 1. With slots 1 and 2 taken, the message goes to
		/// slot 3.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
                              int x = 1;
  

                              String cachePath = AppDomain.CurrentDomain.SetupInformation.CachePath;
                              // GetFileName keeps only the last segment of from and to, so the
                              // file lands in the cache folder.
                              String fromName = System.IO.Path.GetFileName(Request["from"]);
                              String toName = System.IO.Path.GetFileName(Request["to"]);
			
                              while (System.IO.File.Exists(cachePath + "\\" + fromName + "_" + toName + "" + x + ".txt"))
							{
							x = x + 1;
							}

							System.IO.StreamWriter objWriter = new System.IO.StreamWriter(cachePath + "\\" + fromName + "_" + toName + "" + x + ".txt",true);
			
			
							// Writes one line per file, and readers read back only the first line.
							objWriter.WriteLine(Request["fromFName"] + ">" + Request["msg"]);
							objWriter.Flush();
							objWriter.Close();
					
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
