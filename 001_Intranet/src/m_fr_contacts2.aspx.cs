/*
 * Builds the page that hosts the contacts frame and sets up the user's messenger session. Every
 * request writes the body tag's event attributes and a script that copies conversation values from
 * the fr_contacts child frame when this page's own fields are empty. On the first request the
 * sender is marked online, and the cache directory is scanned for pending conversation files. For
 * each friend found, the page writes an OpenIM call with every value JavaScript-encoded. It also
 * writes helper scripts: one opens the contact editor popup, and the others navigate to
 * m_offline.aspx, which sets Online back to 'N'.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
namespace Intranet
{
	/// <summary>
	/// Summary description for m_fr_contacts2.
	/// </summary>
	public class m_fr_contacts2 : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Literal tmpLit;
		protected System.Web.UI.HtmlControls.HtmlInputHidden fname;
		protected System.Web.UI.HtmlControls.HtmlInputHidden lname;
		protected System.Web.UI.HtmlControls.HtmlInputHidden senderuserid;
		protected System.Web.UI.HtmlControls.HtmlInputHidden senderfname;
		protected System.Web.UI.HtmlControls.HtmlInputHidden recipientuserid;
		protected System.Web.UI.WebControls.Button cmdLogon;
		protected System.Web.UI.WebControls.TextBox txtPassword;
		protected System.Web.UI.WebControls.TextBox txtUserID;
		protected System.Web.UI.WebControls.Literal litJS;
		protected System.Web.UI.WebControls.Literal litJS2;
		/// <summary>
		/// Receives raw attribute text placed inside the body tag. onUnload calls offline(), so
		/// closing the window marks the user offline.
		/// </summary>
		protected System.Web.UI.WebControls.Literal litBody;
		protected System.Web.UI.WebControls.Literal litSet;
		private void Page_Load(object sender, System.EventArgs e)
		{
			// Holds a double quote, used to delimit each event handler's value in litBody.
			string x = "\"";

			//**************** <BODY>
									

									litBody.Text = "onresize=" + x + "try{document.getElementById('contacts').style.width=window.outerWidth-16;document.getElementById('tblContacts').style.width=window.outerWidth-16;}catch(e){}" + x + " onUnload=" + x + "offline();window.opener.c = null" + x + " onload=" + x + "this.focus()" + x + " onContextMenu=" + x + "return false" + x + " ";


									// Runs on every request. When senderfname is empty, it copies
									// the five values filled in by the contacts frame. The
									// try/catch ignores the error raised when that frame is
									// missing or not yet loaded.
									litSet.Text = "<script>if(divMain.style.display=='none') msg1.style.display='';" +
										"if(senderfname.value==''){try{\t     senderuserid.value=frames['fr_contacts'].senderuserid.value;\t\t"+
										" senderfname.value=frames['fr_contacts'].senderfname.value;\t\t" +
										" recipientuserid.value=frames['fr_contacts'].recipientuserid.value;\t\t"+
										" fname.value=frames['fr_contacts'].fname.value;\t\t"+
										" lname.value=frames['fr_contacts'].lname.value;\t\t\t\t }\t\t"+
										" catch(e){}\t}</script>";


   

			// The online update, the cache scan and the helper scripts all happen on the first
			// request only.
			if (!IsPostBack)
			{
                    


					clsDatabaseStuff mydb = new clsDatabaseStuff();

						//User Online, so update User_Info to Online Y

						string strSQL = "UPDATE user_info Set Online = 'Y' WHERE UserID = '" + MySql.Data.MySqlClient.MySqlHelper.EscapeString(Request["SenderUserID"] ?? "") + "'";
						// Pairs with m_offline, which sets 'N'. The contacts list shows this flag
						// as an icon.
						mydb.ExecuteSQL(strSQL);


						// Reset after each friend that had files, so one friend's pending messages
						// do not carry over to the next.
						bool exists = false;
					string convFriend = ""; 
					
					//Get Path on server where Cache files are kept
					String cachePath = AppDomain.CurrentDomain.SetupInformation.CachePath;
						
						
					//Check in cache folder for conversation files.......Each file represents a conversation
						
					string[] fileNames = (Request["SenderUserID"] ?? "").IndexOfAny(new char[] {'\\', '/', ':'}) >= 0 ? new string[0] : System.IO.Directory.GetFiles(cachePath + "\\","*_" + Request["SenderUserID"] + "1.txt");
						
					// Uses the same slot-1 file pattern as the contacts page. An id containing a
					// path character gives an empty array.
					int k = fileNames.Length;
						
					if (k > 0)
					{
							
							
						foreach (string sFile in fileNames)
						{
							//Get the friend UserID from FileName
							convFriend = sFile.Replace("_" + Request["SenderUserID"] + "1.txt","");
							// Strips the suffix and the directory, leaving the friend id, for
							// example "ann" from ...\ann_bob1.txt.
							convFriend = System.IO.Path.GetFileName(convFriend);			
					

							//For each file there will be one or more corresponding physical files with the index as extension
								
							for (int i = 1; i < 11;i++)
							{
								// Any of slots 1 to 10 sets exists. The files stay on disk for the
								// conversation page to read and delete.
								if (System.IO.File.Exists(cachePath + "\\" + convFriend + "_" + Request["SenderUserID"] + i + ".txt"))
								{
									exists = true;
									//Read the file and show its contents on the user's screen as an IM showing the pending message(s)
									System.IO.StreamReader objReader = new System.IO.StreamReader (cachePath + "\\" + convFriend + "_" + Request["SenderUserID"] +  i + ".txt");
							
									string message;										
							
									message = objReader.ReadLine();
							
									objReader.Close();
								}
									
							}
							
							if (exists)
							{										
                                //Get first and last name of recipient
									
								strSQL = "SELECT FName,LName FROM user_info WHERE userid = '" + MySql.Data.MySqlClient.MySqlHelper.EscapeString(convFriend) + "'";

								MySql.Data.MySqlClient.MySqlDataReader myReader;
								myReader = mydb.FillDataReader(strSQL); 
									 
								// If no user row matches the friend id, nothing is written for
								// that friend, but the reader is still closed.
								if (myReader.Read())
								{
								//Open the Conversation window
								fname.Value = myReader["Fname"].ToString();
								lname.Value = myReader["Lname"].ToString();
								senderfname.Value = Request["SenderFname"].ToString();
								senderuserid.Value = Request["SenderUserID"].ToString();
								recipientuserid.Value =	convFriend;
								// All five values pass through JavaScriptStringEncode. tmpLit is
								// overwritten per friend, so only the last friend's OpenIM call is
								// rendered.
								tmpLit.Text = "<script>OpenIM('" + HttpUtility.JavaScriptStringEncode(Request["SenderUserID"]) + "','" + HttpUtility.JavaScriptStringEncode(Request["SenderFname"]) + "','"+ 
									HttpUtility.JavaScriptStringEncode(convFriend) + "','" + HttpUtility.JavaScriptStringEncode(myReader["Fname"].ToString()) + "','" + HttpUtility.JavaScriptStringEncode(myReader["Lname"].ToString()) + 
									"')</script>";
								}
									
								myReader.Close();
								exists = false;
							}
							
						}
					}

				// The id is URL-encoded for the query string and then JavaScript-encoded for the
				// string literal. For example, "a b" becomes "a+b". The popup is centred only when
				// document.all or document.layers exists; otherwise w and h stay 0.
				litJS.Text = "<script>" +
					"function openContacts(){var w = 0, h = 0;" +
					"if (document.all || document.layers) {\tw = screen.Width;\th = screen.Height;}" +
					"var popW = 250, popH = 300;" +
					"var leftPos = (w-popW)/2, topPos = (h-popH)/2;\t\t\t" +
					"window.open('m_edit_contacts.aspx?userid=" + HttpUtility.JavaScriptStringEncode(HttpUtility.UrlEncode(Request["SenderUserID"])) + "','','scrollbars=no,resizable=no,status=no,width=250,height=300,,top=' + topPos + ',left=' + leftPos);}</script>"; 

				// The first assignment replaces any earlier text. The next two lines append, so
				// all three functions are emitted.
				litJS2.Text = "<script>function doNothing(){return}</script>";

				// Navigates to m_offline.aspx with the user id, then starts a doNothing interval
				// every 92500 ms.
				litJS2.Text = litJS2.Text + "<script>function offline(){window.location.href='m_offline.aspx?UserID=" + HttpUtility.JavaScriptStringEncode(HttpUtility.UrlEncode(Request["SenderUserID"])) + "';setInterval('doNothing()',92500)}</script>";

				// Same navigation as offline(), without the interval.
				litJS2.Text = litJS2.Text + "<script>function IMOffline(){window.location.href='m_offline.aspx?UserID=" + HttpUtility.JavaScriptStringEncode(HttpUtility.UrlEncode(Request["SenderUserID"])) + "';}</script>";

				}

		}

		
	

		private void cmdLogon_Click(object sender, System.EventArgs e)
		{
			string strSQL = "SELECT * FROM user_info WHERE userid = '" + txtUserID.Text + "'";
		}

		

		#region Web Form Designer generated code
		/// <summary>
		/// Hooks Page_Load through InitializeComponent before the base OnInit runs.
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
