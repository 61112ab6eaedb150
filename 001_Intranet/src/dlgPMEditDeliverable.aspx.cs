/*
 * Edit dialog for one deliverable, driven by a tilde-separated id request value that carries
 * project name, client name, task name, task id, project id and deliverable id. On first load it
 * binds the owner list from user_info joined to pm_users, shows the context labels, then loads the
 * deliverable row into the lists, text boxes, checkbox and two date-picker script literals. On
 * Save it splits id again, reads the posted startdate and duedate values and writes every field
 * back in one update. Finally it reloads the opener frame with modPMDeliverables.aspx, passing the
 * project and task context, and closes the window. The owner list is bound before the stored owner
 * is selected, because selection searches its items.
 */
namespace Intranet
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using MySql.Data.MySqlClient;

	public class dlgPMEditDeliverable : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.DropDownList lstStatus;
		protected System.Web.UI.WebControls.Button cmdSave;
		protected System.Web.UI.WebControls.DropDownList lstOwner;
		protected System.Web.UI.WebControls.TextBox txtTaskDesc;
		protected System.Web.UI.WebControls.TextBox txtBudgetAdherence;
		protected System.Web.UI.WebControls.TextBox txtComments;
		protected System.Web.UI.WebControls.CheckBox chkChangeOrder;
		protected System.Web.UI.HtmlControls.HtmlGenericControl headertext;
        protected System.Web.UI.WebControls.Label lblProjectName;
        protected System.Web.UI.WebControls.Label lblClientName;
		protected System.Web.UI.WebControls.TextBox txtDeliverableDesc;
		protected System.Web.UI.WebControls.DropDownList lstPriority;
		protected System.Web.UI.WebControls.Label lblTaskDesc;
		protected System.Web.UI.WebControls.Literal litStartDate;
		protected System.Web.UI.WebControls.TextBox txtScheduleAdherence;
		protected System.Web.UI.WebControls.TextBox txtScopeAdherencetxtScheduleAdherence;
		protected System.Web.UI.WebControls.TextBox txtScopeAdherence;
		protected System.Web.UI.WebControls.Literal litDueDate;

		private void Page_Load(object sender, System.EventArgs e)
		{
			if (!Page.IsPostBack)
			{
				string csSQLStatement;
				MySqlDataReader drTemp;
				clsDatabaseStuff cdsObjectDatabase				= new clsDatabaseStuff();

				csSQLStatement		= "select concat(fname,' ',lname) as name from user_info,pm_users where user_info.userid = pm_users.userid";
				drTemp				= cdsObjectDatabase.FillDataReader(csSQLStatement);
				// Text and value are both the full name, so the owner is stored as display text
				// and Save writes SelectedItem.Text back.
				lstOwner.DataSource	= drTemp;
				lstOwner.DataTextField	= "name";
				lstOwner.DataValueField	= "name";
				lstOwner.DataBind();
				drTemp.Close();
				// The blank entry is inserted after DataBind, which rebuilds the items; it gives
				// an owner-less deliverable something to show.
				lstOwner.Items.Insert(0,"");

				//This code block retrieves the query string values and assigns them to local variables

				string csVariables				= Request["id"].ToString();
				// Field positions are fixed: for "Web~ClientA~Design~7~3~42", index 3 is task id
				// 7, index 4 is project id 3 (used only on Save) and index 5 is deliverable id 42.
				string [] csInfo				= csVariables.Split('~');
				string csProjectName			= csInfo[0];
				string csClientName				= csInfo[1];
				string csTaskName				= csInfo[2];
				string csTaskID					= csInfo[3];
				string csDeliverableID			= csInfo[5];

				lblClientName.Text				= csClientName;
				lblProjectName.Text				= csProjectName;
				lblTaskDesc.Text				= csTaskName;;

				// Zero dates are replaced in SQL by a fixed default so that Convert.ToDateTime
				// below always receives a parseable value.
				csSQLStatement	= "select deliverablename,if(pm_deliverables.StartDate='0000-00-00 00:00:00','2008-01-01',pm_deliverables.StartDate) as startdate," +
					"if(pm_deliverables.DueDate='0000-00-00 00:00:00','2008-01-01',pm_deliverables.DueDate) as duedate,owner,priority,status,scopeadherence,         " +
					"scheduleadherence,budgetadherence,changeorder,comments from pm_deliverables  where Deliverableid =  '" + MySqlHelper.EscapeString(csDeliverableID) + "'";
				drTemp			= cdsObjectDatabase.FillDataReader(csSQLStatement);
				drTemp.Read();

				// Clearing every list first means marking the stored item leaves only one selected
				// entry, which a DropDownList requires.
				lstOwner.SelectedIndex		= -1;
				lstStatus.SelectedIndex		= -1;
				lstPriority.SelectedIndex	= -1;

				// Priority and owner are matched by text, and status by value. When FindBy finds
				// no match it returns null, so the status and owner lookups are wrapped to leave
				// those lists unselected.
				lstPriority.Items.FindByText(drTemp["priority"].ToString()).Selected	= true;

				try
				{
					lstStatus.Items.FindByValue(drTemp["status"].ToString()).Selected	= true;
				}
				catch (Exception)
				{

				}

				try 
				{
					lstOwner.Items.FindByText(drTemp["owner"].ToString()).Selected		= true;
				}
				catch (Exception)
				{

				}

				txtDeliverableDesc.Text				= drTemp["deliverablename"].ToString();
				txtScopeAdherence.Text				= drTemp["scopeadherence"].ToString();
				txtScheduleAdherence.Text			= drTemp["scheduleadherence"].ToString();
				txtBudgetAdherence.Text				= drTemp["budgetadherence"].ToString();
				txtComments.Text					= drTemp["comments"].ToString();
	
				// Only an exact "Y" checks the box; any other stored value leaves it unchecked.
				if (drTemp["ChangeOrder"].ToString() == "Y")
					chkChangeOrder.Checked			= true;

				// Dates are written unpadded as month-day-year, so month 3, day 5 gives "3-5-"
				// followed by the year. The picker names startdate and duedate match the names
				// cmdSave_Click reads from Request.
				DateTime csTempDate					= Convert.ToDateTime(drTemp["startdate"]);
				string csStartDate					= csTempDate.Month.ToString() + "-" + csTempDate.Day.ToString() + "-" + csTempDate.Year.ToString();
				litStartDate.Text					= "DateInput('startdate', true, 'MM-DD-YYYY', '" + csStartDate + "')";
					
				csTempDate							= Convert.ToDateTime(drTemp["duedate"]);
				string csDueDate					= csTempDate.Month.ToString() + "-" + csTempDate.Day.ToString() + "-" + csTempDate.Year.ToString();
				litDueDate.Text						= "DateInput('duedate', true, 'MM-DD-YYYY', '" + csDueDate + "')";
				
				drTemp.Close();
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
			string csSQLStatement;
			MySqlDataReader drTemp;
			clsDatabaseStuff cdsObjectDatabase				= new clsDatabaseStuff();
			string csTempLastName							= '"' + "";
			string csUserID									= Request["UserID"].ToString();
			string csVariables								= Request["id"].ToString();
			string [] csInfo								= csVariables.Split('~');			

			string csProjectName							= csInfo[0];
			string csClientName								= csInfo[1];
			string csTaskName								= csInfo[2];
			string csTaskID									= csInfo[3];
			string csProjectID								= csInfo[4];
			string csDeliverableID							= csInfo[5];

			// The posted dates are parsed with Convert.ToDateTime and rebuilt as unpadded
			// year-month-day, so month 3, day 5 becomes the year followed by "-3-5".
			DateTime csTempStartDate						= Convert.ToDateTime(Request["startdate"]);

			string csStartDate								= csTempStartDate.Year.ToString() + "-" + csTempStartDate.Month.ToString() + "-" + csTempStartDate.Day.ToString();

			DateTime csTempDueDate							= Convert.ToDateTime(Request["duedate"]);
			string csDueDate								= csTempDueDate.Year.ToString() + "-" + csTempDueDate.Month.ToString() + "-" + csTempDueDate.Day.ToString();
				
			string csChangeOrder							= "";

			// The checkbox is stored as Y or N, which matches the "Y" test used on load.
			if (chkChangeOrder.Checked)
				csChangeOrder			= "Y";
			else
				csChangeOrder			= "N";

			// Priority and status come straight from the selected list entries. Deliverable name,
			// scope and schedule have quotes stripped before escaping, while budget, comments and
			// owner are only escaped.
			csSQLStatement	= "Update pm_deliverables Set deliverablename='" + MySqlHelper.EscapeString(txtDeliverableDesc.Text.Replace("'", "")) +
				"',startdate='" +  csStartDate +  "',duedate='" + csDueDate + "',owner='" + MySqlHelper.EscapeString(lstOwner.SelectedItem.Text) +
				"',priority='" + lstPriority.SelectedItem.Text + "',status='" + lstStatus.SelectedItem.Value + "',scopeadherence='" +
				MySqlHelper.EscapeString(txtScopeAdherence.Text.Replace("'", "")) + "',scheduleadherence='" + MySqlHelper.EscapeString(txtScheduleAdherence.Text.Replace("'", "")) +
				"',budgetadherence='" + MySqlHelper.EscapeString(txtBudgetAdherence.Text) + "',changeorder='" + csChangeOrder +
				"',comments='" + MySqlHelper.EscapeString(txtComments.Text) + "' WHERE DeliverableID = '" + MySqlHelper.EscapeString(csDeliverableID) + "'";

			try
			{
				cdsObjectDatabase.ExecuteSQL(csSQLStatement);
			}
			catch (Exception csDBError)
			{
				string whatever							= csDBError.Message;
				string whatever2						= "";
			}

			// Each context value is URL-encoded and then JavaScript-string-encoded so the
			// deliverables page reopens on the same project and task inside the quoted href.
			Response.Write("<script>opener.document.frames['fr_modPMClients'].location.href='modPMDeliverables.aspx?userid=" +  HttpUtility.JavaScriptStringEncode(Server.UrlEncode(Request["userid"])) + "&ProjectID=" + HttpUtility.JavaScriptStringEncode(Server.UrlEncode(csProjectID)) +
				"&TaskID=" + HttpUtility.JavaScriptStringEncode(Server.UrlEncode(csTaskID)) + "&ClientName=" + HttpUtility.JavaScriptStringEncode(Server.UrlEncode(csClientName)) + "&ProjectName=" + HttpUtility.JavaScriptStringEncode(Server.UrlEncode(csProjectName)) + "&TaskName=" +
				HttpUtility.JavaScriptStringEncode(Server.UrlEncode(csTaskName)) + "';window.close()</script>");
		}
	}
}
