/*
 * Shows, once each, the pending messages from the user in the "from" query value to the user in
 * "to". It looks for up to ten files named from_to1.txt to from_to10.txt in the AppDomain cache
 * directory. The first line of each file found goes into the matching box, Msg1 to Msg10, and the
 * file is then deleted, so a refresh does not show that message again. If either id holds a path
 * character, the page returns before reading anything and every box stays empty.
 */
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
	/// Summary description for conversation.
	/// </summary>
	public class conversation : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Label lblMessage;
		protected System.Web.UI.HtmlControls.HtmlInputText Msg;
		protected System.Web.UI.HtmlControls.HtmlInputText Msg1;
		protected System.Web.UI.HtmlControls.HtmlInputText Msg2;
		protected System.Web.UI.HtmlControls.HtmlInputText Msg3;
		protected System.Web.UI.HtmlControls.HtmlInputText Msg4;
		protected System.Web.UI.HtmlControls.HtmlInputText Msg5;
		protected System.Web.UI.HtmlControls.HtmlInputText Msg6;
		protected System.Web.UI.HtmlControls.HtmlInputText Msg7;
		protected System.Web.UI.HtmlControls.HtmlInputText Msg8;
		protected System.Web.UI.HtmlControls.HtmlInputText Msg10;
		protected System.Web.UI.HtmlControls.HtmlInputText Msg9;
	
		private void Page_Load(object sender, System.EventArgs e)
		{
			//Read from cache file (if it exists)
	
			string cachePath = AppDomain.CurrentDomain.SetupInformation.CachePath;

			// "from" and "to" are joined into a file path, so a backslash, slash or colon in
			// either value ends the load before any file is touched.
			char[] pathChars = new char[] {'\\', '/', ':'};
			if ((Request["from"] != null && Request["from"].IndexOfAny(pathChars) >= 0) ||
				(Request["to"] != null && Request["to"].IndexOfAny(pathChars) >= 0))
			{
				return;
			}
			

			// Only slots 1 to 10 are checked. A missing slot is skipped and later slots are still
			// read, so gaps in the numbering are tolerated.
			for (int i = 1; i < 11;i++)
			{
				// Example: from "ann", to "bob", i = 3 gives cachePath\ann_bob3.txt. The empty
				// string literal adds nothing to the name.
				if (System.IO.File.Exists(cachePath + "\\" + Request["from"] + "_" + Request["to"] + "" + i + ".txt"))
				{
                    System.IO.StreamReader objReader = new System.IO.StreamReader (cachePath + "\\" + Request["from"] + "_" + Request["to"] + "" +  i + ".txt");
				
					string message;										
				
					// Only the first line is kept. ReadLine returns null on an empty file, so that
					// box gets a null value.
					message = objReader.ReadLine();
				
					objReader.Close();
					
					// Maps slot i to its box. The Msg field itself is never assigned here.
					if ( i == 1) Msg1.Value = message;
					if (i == 2) Msg2.Value = message;
					if (i == 3) Msg3.Value = message;
					if (i == 4) Msg4.Value = message;
					if (i == 5) Msg5.Value = message;
					if (i == 6) Msg6.Value = message;
					if (i == 7) Msg7.Value = message;
					if (i == 8) Msg8.Value = message;
					if (i == 9) Msg9.Value = message;
					if (i == 10) Msg10.Value = message;

					//Delete this one after displaying

					System.IO.File.Delete(cachePath + "\\" + Request["from"] + "_" + Request["to"] + "" +  i + ".txt");
					
				}

			}
		}

		#region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent hooks Page_Load to Load, and it runs before base.OnInit.
		/// </summary>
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
