/*
 * Adds a deliverable to a project task from a popup. The id query value carries the project name,
 * client name, task name, project id and task id joined by '~', and both the first load and the
 * save split it the same way. The first load shows the names and fills the owner list. Save
 * inserts one pm_deliverables row from the form and the request dates, then either alerts and
 * stays open on failure or reloads the opener frame with the deliverables view and closes.
 */
namespace Intranet
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

	public class dlgPMAddDeliverable : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.DropDownList lstStatus;
		protected System.Web.UI.WebControls.Button cmdSave;
		protected System.Web.UI.WebControls.DropDownList lstOwner;
		protected System.Web.UI.WebControls.TextBox txtTaskDesc;
		protected System.Web.UI.WebControls.TextBox txtScopeAdherence;
		protected System.Web.UI.WebControls.TextBox txtScheduleAdherence;
		protected System.Web.UI.WebControls.TextBox txtBudgetAdherence;
		protected System.Web.UI.WebControls.TextBox txtComments;
		protected System.Web.UI.WebControls.CheckBox chkChangeOrder;
		protected System.Web.UI.HtmlControls.HtmlGenericControl headertext;
		protected System.Web.UI.WebControls.Label lblProjectName;
		protected System.Web.UI.WebControls.Label lblClientName;
		protected System.Web.UI.WebControls.TextBox txtDeliverableDesc;
		protected System.Web.UI.WebControls.DropDownList lstPriority;
		protected System.Web.UI.WebControls.Label lblTaskDesc;

		private static string SqlText(string value)
		{
			if(value == null)
				return "";
			return value.Replace("\\","\\\\").Replace("'","''");
		}

		private static string SqlNumber(string value)
		{
			long lngValue;
			if(long.TryParse(value, out lngValue))
				return lngValue.ToString();
			return "NULL";
		}

		private static string UrlArg(string value)
		{
			if(value == null)
				return "";
			return HttpUtility.UrlEncode(value).Replace("'","%27");
		}

		private void Page_Load(object sender, System.EventArgs e)
		{
			if(! IsPostBack)
			{
				string strSql;
				MySql.Data.MySqlClient.MySqlDataReader dr;
				clsDatabaseStuff objDB = new clsDatabaseStuff ();
				// id must hold at least five '~'-separated parts in this order, e.g.
				// Site~Client~Build~12~34. Fewer parts throw when indexed, and a missing id throws
				// on ToString.
				string strCodeID = Request["id"].ToString();
				string[] Parts;
													
				string strProjectName, strClientName, strTaskName, strProjectID, strTaskID;
				
				Parts = strCodeID.Split('~');
				strProjectName = Parts[0];
				strClientName = Parts[1];
				strTaskName = Parts[2];
				strProjectID = Parts[3];
				strTaskID = Parts[4];
				
				lblClientName.Text = HttpUtility.HtmlEncode(strClientName);
				lblProjectName.Text = HttpUtility.HtmlEncode(strProjectName);
				lblTaskDesc.Text = HttpUtility.HtmlEncode(strTaskName);
				
				// fill dropdown list with user names
				strSql = "select concat(fname,' ',lname) as name from user_info,pm_users where user_info.userid = pm_users.userid";
				dr = objDB.FillDataReader(strSql);
				lstOwner.DataSource = dr;
				lstOwner.DataTextField = "name";
				lstOwner.DataValueField = "name";
				lstOwner.DataBind();
				dr.Close();
				// Inserted after DataBind so the blank entry is first and selected by default,
				// which lets the deliverable be saved with no owner.
				lstOwner.Items.Insert(0,"");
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
			string strSql;
			clsDatabaseStuff objDB = new clsDatabaseStuff ();
			
			// The parts are parsed again here because Page_Load's locals do not survive the
			// postback.
			string strCodeID = Request["id"].ToString();
				
			string[] Parts;						
			string strProjectName, strClientName, strTaskName, strProjectID, strTaskID;
				
			Parts = strCodeID.Split('~');
			strProjectName = Parts[0];
			strClientName = Parts[1];
			strTaskName = Parts[2];
			strProjectID = Parts[3];
			strTaskID = Parts[4];
			
			// Parsed with the server's current culture, then written as year-month-day without
			// zero padding. A missing value gives DateTime.MinValue and so 1-1-1.
			DateTime dtmstartdate = Convert.ToDateTime(Request["startdate"]);
			string strstartdate;
			strstartdate = dtmstartdate.Year.ToString() + "-" + dtmstartdate.Month.ToString() + "-" + dtmstartdate.Day.ToString();
			DateTime dtmduedate = Convert.ToDateTime(Request["duedate"]);
			string strduedate;
			strduedate = dtmduedate.Year.ToString() + "-" + dtmduedate.Month.ToString() + "-" + dtmduedate.Day.ToString();
			
			
			string strchangeorder;
			
			strchangeorder = "";
			
			if(chkChangeOrder.Checked==true)
				strchangeorder = "Y";
			else
				strchangeorder = "N";
			
			// add deliverable code here
			strSql = "INSERT INTO pm_deliverables(taskid,deliverablename,startdate,duedate,owner," +
					"priority,status,scopeadherence,"
					+ "scheduleadherence,budgetadherence,changeorder,comments) VALUES(" + SqlNumber(strTaskID) + ",'" + 
					SqlText(txtDeliverableDesc.Text.Replace("'","")) + "','" + strstartdate + "','" + strduedate +
					"','" + SqlText(lstOwner.SelectedItem.Text) + "','" + lstPriority.SelectedItem.Text +
					"','" + lstStatus.SelectedItem.Value + "','" + SqlText(txtScopeAdherence.Text.Replace("'","")) + "','" + 
					SqlText(txtScheduleAdherence.Text.Replace("'","")) + "','" + SqlText(txtBudgetAdherence.Text.Replace("'","")) +
					"','" + strchangeorder + "','" + SqlText(txtComments.Text.Replace("'","")) + "')";
			
			try
			{
				objDB.ExecuteSQL(strSql);
			}
			catch(Exception)
			{
				// the deliverable was not saved, so keep the dialog open
				Response.Write ("<script>alert('The deliverable could not be saved.');</script>");
				return;
			}
				
			// Every part sent back to the opener is URL-encoded so the deliverables view reopens
			// on the same project and task.
			Response.Write ("<script>opener.document.frames['fr_modPMClients'].location.href='modPMDeliverables.aspx?userid=" + UrlArg(Request["userid"]) + "&ProjectID=" + UrlArg(strProjectID) + "&ClientName=" + UrlArg(strClientName) + "&ProjectName=" + UrlArg(strProjectName) + "&TaskName=" + UrlArg(strTaskName) + "&TaskID=" + UrlArg(strTaskID) + "';window.close()</script>");
		}
	}
}
