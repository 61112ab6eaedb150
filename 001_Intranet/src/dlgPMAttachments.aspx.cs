/*
 * Serves a pop-up dialog that lists the files attached to one project task and lets power users
 * upload up to fifteen more. Page_Load works out the caller's level from the UserID parameter,
 * shows or hides the upload table and Save button, applies a requested delete, and on first load
 * builds the attachment list from pm_task_attachment. cmdSave_Click runs after Page_Load on a Save
 * postback and checks the level again. It then stores the posted files under Attachments, records
 * them in the same table, reloads the opener frame and closes the window. Both methods read the
 * same '~'-separated id parameter.
 */
namespace Intranet
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.IO;
	using MySql.Data.MySqlClient;

	public class dlgPMAttachments : System.Web.UI.Page
	{
		protected System.Web.UI.HtmlControls.HtmlInputHidden hdnCount;
		protected System.Web.UI.WebControls.Literal litAttachments;
		protected System.Web.UI.WebControls.Label lblClientName;
		protected System.Web.UI.WebControls.Label lblTaskDesc;
		protected System.Web.UI.WebControls.Button cmdSave;
		protected System.Web.UI.HtmlControls.HtmlInputFile File1;
		protected System.Web.UI.HtmlControls.HtmlGenericControl headertext;
		protected System.Web.UI.WebControls.Label lblProjectName;
		protected System.Web.UI.WebControls.Label lblDeliverable;
		protected System.Web.UI.WebControls.Label lblDeliverableDesc;
		protected System.Web.UI.HtmlControls.HtmlTable tblAttach;
		protected System.Web.UI.HtmlControls.HtmlTableRow rwDeliverable;

		private void Page_Load(object sender, System.EventArgs e)
		{
			MySqlDataReader drTemp;
			clsDatabaseStuff cdsObjectDatabase				= new clsDatabaseStuff();
			string csSQLStatement							= "";
			string csDeliverable							= "";
			string csUserID									= Request["UserID"].ToString();
			string cstUserLevel								= "";
			string cstUserName								= "";

			// "admin" is matched case-insensitively and gets Power User without a database lookup,
			// while the "guest" prefix is matched case-sensitively; neither branch touches
			// tblAttach or cmdSave, so those keep the state set in the page markup.
			if (csUserID.ToLower() =="admin")
			{
				cstUserLevel = "Power User";
			}
			else if(csUserID.StartsWith("guest"))
			{
				cstUserLevel = "Read Only";
				cstUserName  = "Guest";
			}
			else
			{
				csSQLStatement		= "select fname,lname,userlevel from user_info,pm_users where user_info.userid = pm_users.userid and " +
					" user_info.userid = '" + MySqlHelper.EscapeString(csUserID) + "'";
				drTemp				= cdsObjectDatabase.FillDataReader(csSQLStatement);

				// Only the first matching row is read; when none exists the caller is treated as a
				// read-only guest and the upload controls are hidden.
				if (drTemp.Read())
				{
					cstUserLevel			=	drTemp["userlevel"].ToString();
					cstUserName				=	drTemp["fname"].ToString() + ' ' + drTemp["lname"].ToString();
				}
				else																					// User does not exist
				{
					cstUserLevel			=	"Read Only";
					cstUserName				=	"Guest";
					tblAttach.Attributes.Add("style", "display:none");
					cmdSave.Visible			=	false;
				}

				// A level other than the three names tested here leaves tblAttach and cmdSave as
				// they were.
				if (cstUserLevel == "Read Only")
				{
					tblAttach.Attributes.Add("style", "display:none");
					cmdSave.Visible			=	false;
				}

				else if (cstUserLevel == "User")
				{
					tblAttach.Attributes.Add("style", "display:none");
					cmdSave.Visible			=	false;
				}

				else if ( (cstUserLevel == "Power User") )
				{
					tblAttach.Attributes.Add("style", "display:");
					cmdSave.Visible			=	true;
				}

				drTemp.Close();
			}
			//This code block retrieves the query string values and assigns them to local variables

			string csVariables				= Request["id"].ToString();
			// Fields are taken by position; for example "Proj~Client~Design~12~7~~45" yields
			// csInfo[3]="12", csInfo[4]="7", csInfo[5]="" and csInfo[6]="45". At least seven
			// segments are needed, since csInfo[6] is read outside any try.
			string [] csInfo				= csVariables.Split('~');
			string csProjectName			= csInfo[0];
			string csClientName				= csInfo[1];
			string csTaskName				= csInfo[2];
			string csTaskID					= csInfo[3];
			string csProjectID				= csInfo[4];
			try
			{
				csDeliverable				= csInfo[5];
			}
			catch(Exception  er)
			{
			}
			// This seventh segment, not csTaskID, is the value matched against the TaskID column
			// in the list query and stored by cmdSave_Click.
			string csTaskDesc				= csInfo[6];

			//This block of code deletes an attachment if the user has chose to delete one

			if (Request["fn"] == "deleteAttachment" && (cstUserLevel == "Power User" || cstUserLevel == "User"))
			{
				csSQLStatement	= "delete from  pm_task_attachment where attachmentid = '" + MySqlHelper.EscapeString(Request["AttachmentID"] ?? "") + "'";
				cdsObjectDatabase.ExecuteSQL(csSQLStatement);
			}

			//This code fills the client name, project name etc on the form

			if (!Page.IsPostBack)
			{
				lblClientName.Text				= csClientName;
				lblProjectName.Text				= csProjectName;
				lblTaskDesc.Text				= csTaskName;

				// When the fourth segment is exactly "D", the deliverable label is cleared and its
				// table row made visible.
				if (csTaskID == "D")
				{
					lblDeliverable.Text			= "";
					rwDeliverable.Attributes.Add("style", "display:");
				}


				// The list is built only on first load; postbacks do not refill the Literal here.
				csSQLStatement		= "SELECT * FROM pm_task_attachment WHERE TaskID = '" + MySqlHelper.EscapeString(csTaskDesc) + "'";
				drTemp				= cdsObjectDatabase.FillDataReader(csSQLStatement);
				int csCounter		= 0;

				while(drTemp.Read())
				{
					csCounter++;

					// Callers below User level get the link with an empty second cell, while User
					// and Power User rows also get a delete icon that passes attachmentID to
					// confirmDeleteAttachment.
					if ((cstUserLevel != "Power User") && (cstUserLevel != "User"))
					{
						// attachmentloc is path-encoded and then HTML-encoded for the href, so "my
						// file.pdf" becomes Attachments/my%20file.pdf, and it is HTML-encoded
						// again for the link text.
						litAttachments.Text =  litAttachments.Text + "<tr><td>" +

							"<a target=_blank href='Attachments/" + HttpUtility.HtmlEncode(HttpUtility.UrlPathEncode(drTemp["attachmentloc"].ToString())) + "' style='font-size:12px;COLOR:blue;TEXT-DECORATION:underline'>" +
							HttpUtility.HtmlEncode(drTemp["attachmentloc"].ToString()) + 

							"</a></td>" +			


							"<td align=center></td></tr>";
					}
					else
					{
						litAttachments.Text =  litAttachments.Text + "<tr><td>" +

							"<a target=_blank href='Attachments/" + HttpUtility.HtmlEncode(HttpUtility.UrlPathEncode(drTemp["attachmentloc"].ToString())) + "' style='font-size:12px;COLOR:blue;TEXT-DECORATION:underline'>" +
							HttpUtility.HtmlEncode(drTemp["attachmentloc"].ToString()) + 

							"</a></td>" +			


							"<td align=center><a href='' style='font-size:9px;color:blue;text-decoration:underline' " +		
							"onclick='confirmDeleteAttachment(" + drTemp["attachmentID"].ToString() + ");return false' />" +
							"<img border=0 src=graphics/reddelete2.gif></a></td></tr>";
					}

				}

				drTemp.Close();
	
				// An empty Literal after the loop means no rows were read, so a message takes the
				// place of the rows.
				if (litAttachments.Text == "")
					litAttachments.Text		= "<font style='font-family:arial;font-size:11px'>No Attachments have been added.";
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

			//This code block inserts the attachment info in to the database

			clsDatabaseStuff cdsObjectDatabase		= new clsDatabaseStuff();
			string csSQLStatement					= "";
			// The level found in Page_Load is a local there, so it is looked up again; anything
			// other than Power User returns without saving files or writing the closing script.
			if (cdsObjectDatabase.PMUserLevel(Request["UserID"]) != "Power User") return;

			string csVariables				= Request["id"].ToString();
			string [] csInfo				= csVariables.Split('~');
			string csProjectName			= csInfo[0];
			string csClientName				= csInfo[1];
			string csTaskName				= csInfo[2];
			string csTaskID					= csInfo[3];
			string csProjectID				= csInfo[4];
			string csAction					= Request["fn"];
			string csTaskDesc				= csInfo[6];

			// Boxes are looked up as FileName1 through FileName15; a missing control gives null,
			// and the exception that follows is caught below, skipping that box.
			for (int csLoopCount				= 1; csLoopCount <= 15; csLoopCount++)
			{

				// A failure in one box is caught by the outer handler, so the remaining boxes are
				// still processed.
				try
				{
					HtmlInputFile csFileName				= (HtmlInputFile)this.Page.FindControl("FileName" + csLoopCount);

					string contentType = csFileName.PostedFile.ContentType;

					if (contentType == "application/octet-stream") continue; // Skip the file box if it is empty

					// GetFileName drops any client directory, so C:\docs\a.pdf is stored as a.pdf.
					string fn = System.IO.Path.GetFileName(csFileName.PostedFile.FileName);
					if (clsUploads.IsServerExecutable(fn)) continue;
					string SaveLocation	 = Server.MapPath("Attachments/" + fn);
					// A name clash is resolved once by prefixing a 32-digit hex Guid and an
					// underscore, so a.pdf becomes something like 3f2a…_a.pdf; the new path is not
					// checked again.
					if (File.Exists(SaveLocation))
					{
						fn = Guid.NewGuid().ToString("N") + "_" + fn;
						SaveLocation = Server.MapPath("Attachments/" + fn);
					}
                    				
					// The file is written before its row is inserted, so a failed insert leaves
					// the file on disk with no row.
					csFileName.PostedFile.SaveAs(SaveLocation);

					csSQLStatement			= "INSERT INTO pm_task_attachment(TaskID,AttachmentLoc) VALUES('" + 
						MySqlHelper.EscapeString(csTaskDesc) + "','" + 
						MySqlHelper.EscapeString(fn) + 
						"')";

					
					// A failed insert is caught here so the loop goes on with the next box.
					try 
					{
						cdsObjectDatabase.ExecuteSQL(csSQLStatement);
					}
					catch (Exception csDBError)
					{
						string whatever	= csDBError.Message;
					}
				}
				catch(Exception err)
				{
					string csMessage		= err.Message;
					string csTemp			= "";
				}
			}
			
			// Reloads the opener's fr_modPMClients frame with modPMTasks.aspx for the same user,
			// client, project and project id, then closes the dialog; each value is URL-encoded.
			Response.Write("<script>opener.document.frames['fr_modPMClients'].location.href='modPMTasks.aspx?userid=" +  
				Server.UrlEncode(Request["userid"]) + 
				"&ClientName=" + Server.UrlEncode(csClientName) +
				"&ProjectName=" + Server.UrlEncode(csProjectName) + 
				"&ProjectID=" + Server.UrlEncode(csProjectID) +
				"';window.close()</script>");
		}
	}
}
