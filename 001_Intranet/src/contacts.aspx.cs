/*
 * Renders a user's contact list and opens a window for any conversation waiting for that user. On
 * the first request the repeater is bound to the sender's active contacts, each with an online
 * flag. The page then scans the cache directory for message files addressed to the sender. For
 * each sending friend it looks up the friend's names, fills the hidden fields and writes a script
 * that calls parent.OpenIM. On every request litJS gets a script that schedules a refresh after
 * five seconds.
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
	/// Contact Management
	/// </summary>
	public class contacts1 : System.Web.UI.Page
	{
		/// <summary>
		/// Bound to rows with FName, LName, UserID and Online. Online is always "Y" or "N" because
		/// of the IFNULL in the query.
		/// </summary>
		protected System.Web.UI.WebControls.Repeater R1;
		protected System.Web.UI.WebControls.Literal tmpLit;
		protected System.Web.UI.HtmlControls.HtmlInputHidden fname;
		protected System.Web.UI.HtmlControls.HtmlInputHidden lname;
		protected System.Web.UI.HtmlControls.HtmlInputHidden senderuserid;
		protected System.Web.UI.HtmlControls.HtmlInputHidden senderfname;
		protected System.Web.UI.HtmlControls.HtmlInputHidden recipientuserid;
		/// <summary>
		/// Receives the doLoad timer script on every request, postbacks included, because it is set
		/// outside the IsPostBack block.
		/// </summary>
		protected System.Web.UI.WebControls.Literal litJS;
		private void Page_Load(object sender, System.EventArgs e)
		{			
			
						
							// Binding and the conversation scan run on the first request only. A
							// postback only resets litJS.
							if (!IsPostBack)
							{
										clsDatabaseStuff mydb = new clsDatabaseStuff();										
										
										MySql.Data.MySqlClient.MySqlDataReader myReader;
										
										
										//FName, LName, UserID, *Online
										
										string strSQL = "SELECT FName, LName, User_Info.UserID AS UserID, IFNULL(User_Info.Online, 'N') AS Online FROM   IM_Contacts INNER JOIN User_Info ON IM_Contacts.ContactID = User_Info.UserID AND User_Info.UserID <> '" + MySql.Data.MySqlClient.MySqlHelper.EscapeString(Request["SenderUserID"] ?? "") + "' and Active = 'Y' WHERE IM_Contacts.UserID = '" + MySql.Data.MySqlClient.MySqlHelper.EscapeString(Request["SenderUserID"] ?? "") +"' ORDER BY FName";
										
										// Joins IM_Contacts to User_Info and leaves out the sender
										// and any user whose Active value is not 'Y'. IFNULL turns
										// a null Online into 'N'.
										myReader = mydb.FillDataReader(strSQL);
										
										
										R1.DataSource = myReader;
										R1.DataBind();
										
										// The repeater reads every row during DataBind, so the
										// reader can be closed right after.
										myReader.Close();
										
										
                                        

										// Set when any slot file for the current friend exists. It
										// is reset after each friend is handled, so the next
										// friend starts clean.
										bool exists = false;
										string convFriend = ""; 
										
										String cachePath = AppDomain.CurrentDomain.SetupInformation.CachePath;
										
										
										//Check in cache folder for conversation files.......Each file represents a conversation
										
										string[] fileNames = (Request["SenderUserID"] ?? "").IndexOfAny(new char[] {'\\', '/', ':'}) >= 0 ? new string[0] : System.IO.Directory.GetFiles(cachePath +"\\" ,"*_" + Request["SenderUserID"] + "1.txt");
										
										// The pattern "*_" + id + "1.txt" only matches
										// conversations whose slot 1 exists. For example, sender
										// "bob" matches ann_bob1.txt. An id with a path character
										// yields an empty array, so k is 0.
										int k = fileNames.Length;
										
										if (k > 0)
										{
											
														
											foreach (string sFile in fileNames)
											{
												//Get the friend UserID from FileName
												convFriend = sFile.Replace("_" + Request["SenderUserID"] + "1.txt","");
												// Replace strips the suffix and leaves the full path
												// ending in the friend id, for example ...\ann.
												// GetFileName then reduces it to "ann".
												convFriend = System.IO.Path.GetFileName(convFriend);			
												
												//For each file there will be one or more corresponding physical files with the index as extension
												
												for (int i = 1; i < 11;i++)
												{
													// Checks all ten slots. The files are left in place
													// so the conversation page can read them and delete
													// them.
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
														
												// tmpLit.Text and the hidden fields are overwritten
												// for each friend. When several friends have pending
												// files, only the last friend processed stays in the
												// output.
												if (exists)
												{									
																
													//Get first and last name of recipient
																
													strSQL = "SELECT FName,LName FROM user_info WHERE userid = '" + MySql.Data.MySqlClient.MySqlHelper.EscapeString(convFriend) + "'";

													myReader = mydb.FillDataReader(strSQL); 
													myReader.Read();

													//Open the Conversation window
													fname.Value = myReader["Fname"].ToString();
													lname.Value = myReader["Lname"].ToString();
													senderfname.Value = Request["SenderFname"].ToString();
													senderuserid.Value = Request["SenderUserID"].ToString();
													recipientuserid.Value =	convFriend;
													// The sender id and first name go through JsEncode,
													// so a quote in them cannot end the script's string
													// literal.
													tmpLit.Text = "<script>parent.OpenIM('" + JsEncode(Request["SenderUserID"]) + "','" + JsEncode(Request["SenderFname"]) + "','"+ 
														convFriend + "','" + myReader["Fname"] + "','" + myReader["Lname"] + 
														"')</script>";

													myReader.Close();
													exists = false;
												}
														
											}
										}
						}
						
						
						//Need to refresh this frame every 5 Second for showing online buddies
						
						litJS.Text = "<script language='JavaScript'>function doLoad(){setTimeout( 'refresh()', 5000 );}</script>";	

			
			
			
		}
		
		/// <summary>
		/// Returns the online icon for "Y" and the plain icon for "N" or any other string. The cast
		/// throws for a value that is not a string.
		/// </summary>
		public string ShowStatus(object status)
		{
			string strStatus = (string) status;
			switch (strStatus)
			{
				case "Y" : return "<img align='absmiddle' src='graphics/person_online.gif' width=16 height=16 border=0 alt=>";
				case "N" : return "<img align='absmiddle' src='graphics/person.gif' width=16 height=16 border=0 alt=>";
				default  : return "<img align='absmiddle' src='graphics/person.gif' width=16 height=16 border=0 alt=>";
			}

		}

		private static string JsEncode(object value)
		{
			string s = value == null ? "" : value.ToString();
			System.Text.StringBuilder sb = new System.Text.StringBuilder(s.Length);
			foreach (char c in s)
			{
				if (char.IsLetterOrDigit(c) || c == ' ' || c == '_' || c == '-' || c == '.' || c == '@')
					sb.Append(c);
				else
					sb.Append("\\u").Append(((int)c).ToString("x4"));
			}
			return sb.ToString();
		}

		#region Web Form Designer generated code
		/// <summary>
		/// Wires Page_Load to Load through InitializeComponent before the base OnInit runs.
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
