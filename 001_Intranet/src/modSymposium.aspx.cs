/*
 * Shows a filtered grid of per-site skillset and agent figures from the vwSympCMSCombineDisplay
 * view over OLE DB. On first load it fills lstSkillset with the distinct skillset names plus a
 * leading "All", then calls GetData. GetData turns the four dropdowns into a WHERE clause and
 * binds the rows to dg. Changing the site, agent/IVR or skillset list reruns GetData; changing the
 * category first reloads lstSkillset with that category's names. Every query opens and closes its
 * own connection.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.OleDb;


namespace Intranet
{
	/// <summary>
	/// Summary description for modSymposium.
	/// </summary>
	public class modSymposium : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.DataGrid dg;
		protected System.Web.UI.WebControls.DropDownList lstSitename;
		protected System.Web.UI.WebControls.DropDownList lstSkillset;
		protected System.Web.UI.WebControls.DropDownList lstCategory;
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.DropDownList lstAgentIVR;
		
		private void Page_Load(object sender, System.EventArgs e)
		{
			// Put user code to initialize the page here

			if(!Page.IsPostBack)
			{	 
				// Runs only on the first request; on postbacks the lists are not rebuilt here, and
				// the change handlers refresh the grid.
				string strSQL;

				OleDbConnection theConn = new OleDbConnection();
				OleDbCommand theCmd = new OleDbCommand();
				OleDbDataReader theRS;

				// Connect Timeout=1 makes Open give up after one second; the same string is
				// repeated in GetData and the category handler.
				string strConn = "Provider=SQLOLEDB;Data Source=dashboard-db.example;" + "User ID=YOUR_USER_ID;Password=YOUR_PASSWORD;Initial Catalog=Dashboard;Connect Timeout=1";

				theConn.ConnectionString = strConn;
			
				// Any exception from Open through GetData is caught below and ignored, so a
				// failure leaves the lists and grid as they stood.
				try
				{
					theConn.Open();
					 strSQL = "select distinct skillsetname from vwSympCMSCombineDisplay where skillsetname is not null order by skillsetname";

					theCmd.Connection = theConn;
					theCmd.CommandText = strSQL;
					// SequentialAccess makes columns readable only in order, which data binding
					// follows.
					theRS = theCmd.ExecuteReader(CommandBehavior.SequentialAccess);

					lstSkillset.DataSource = theRS;
					lstSkillset.DataTextField = "skillsetname";
					lstSkillset.DataValueField = "skillsetname";
					lstSkillset.DataBind();
					theRS.Close();
					theConn.Close();

					// "All" is added after binding so it sits at index 0 above the names; GetData
					// treats it as no skillset filter.
					lstSkillset.Items.Insert(0,"All");

					GetData();
				
				}
				catch (Exception Ex)
				{
					
				}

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
			this.lstSitename.SelectedIndexChanged += new System.EventHandler(this.lstSitename_SelectedIndexChanged);
			this.lstAgentIVR.SelectedIndexChanged += new System.EventHandler(this.lstAgentIVR_SelectedIndexChanged);
			this.lstCategory.SelectedIndexChanged += new System.EventHandler(this.lstCategory_SelectedIndexChanged);
			this.lstSkillset.SelectedIndexChanged += new System.EventHandler(this.lstSkillset_SelectedIndexChanged);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		/// <summary>
		/// Builds the grid query from all four dropdowns and binds it to dg; every change handler
		/// ends up here.
		/// </summary>
		public void GetData()
		{
			string strSQL;

			OleDbConnection theConn = new OleDbConnection();
			OleDbCommand theCmd = new OleDbCommand();
			OleDbDataReader theRS = null;

			string strConn = "Provider=SQLOLEDB;Data Source=dashboard-db.example;" + "User ID=YOUR_USER_ID;Password=YOUR_PASSWORD;Initial Catalog=Dashboard;Connect Timeout=1";

			theConn.ConnectionString = strConn;
			
			try
			{
				theConn.Open();

				
				// "Agent" keeps skillsets without "ivr" in the name and "IVRU" keeps those with
				// it; any other choice matches every non-null name.
				string sAgentIVR = "";
				if(this.lstAgentIVR.SelectedItem.Text == "Agent")
					sAgentIVR = " Skillsetname NOT LIKE '%ivr%' ";
				else if(this.lstAgentIVR.SelectedItem.Text == "IVRU")
					sAgentIVR = " Skillsetname LIKE '%ivr%' ";
				else
					sAgentIVR = " Skillsetname LIKE '%' ";

				// Every category text offered by lstCategory needs a branch here, since
				// strCategory is spliced into the WHERE clause between two ANDs.
				string strCategory = "";
				if(this.lstCategory.SelectedItem.Text == "All")
					strCategory = " Skillsetname LIKE '%' ";
				else if (this.lstCategory.SelectedItem.Text == "Consumer")
					strCategory = " Skillsetname LIKE '%consumer%' ";
				else if(this.lstCategory.SelectedItem.Text == "Premier")
					strCategory = " Skillsetname LIKE '%prem%' ";
				else if(this.lstCategory.SelectedItem.Text == "Chinese")
					strCategory = " (Skillsetname LIKE '%cantonese%' or Skillsetname LIKE '%mandarin%') ";
				else if(this.lstCategory.SelectedItem.Text == "Spanish")
					strCategory = " Skillsetname LIKE '%spanish%' ";
				else if(this.lstCategory.SelectedItem.Text == "Operations Specialists")
					strCategory = " Skillsetname LIKE '%ops_spec%' ";
				else if(this.lstCategory.SelectedItem.Text == "Sales")
					strCategory = " Skillsetname LIKE '%sales%' ";
				else if(this.lstCategory.SelectedItem.Text == "Pilot")
					strCategory = " Skillsetname LIKE '%pilot%' ";
				else if(this.lstCategory.SelectedItem.Text == "NBBC")
					strCategory = " Skillsetname LIKE '%nbbc%' ";
				else if(this.lstCategory.SelectedItem.Text == "OCS")
					strCategory = " Skillsetname LIKE '%ocs%' ";
				else if(this.lstCategory.SelectedItem.Text == "CMS")
					strCategory = " Skillsetname LIKE '%cms%' ";


				// "All" uses a constant pattern and adds no parameter; any other skillset is bound
				// through the second ? marker.
				string strSkillset="";
				if(this.lstSkillset.SelectedItem.Text == "All")
					strSkillset = "  AND Skillsetname LIKE '%%'";
				else
					strSkillset = " AND Skillsetname LIKE ? ";



				// The view's TOTAL rows are left out; the bracketed names are view columns
				// containing spaces.
				strSQL = "SELECT     SiteName, SkillsetName, [Last Update], [Skill ASA], [Skillset Svc Level], [Skillset Calls Abnd], " 
					+ "[Skillset Calls Answd], [Skillset Calls Waiting],    [Network Overflow Calls In], " 
					+ "[Network Calls Waiting], [Agents in Service], [Agents on Skillset Call], [Agents on Network Skillset Call], [Agents Not Ready],      " 
					+ "[Agents Available], [Agents on DN Calls], [Agents on ACD-DN Call], [Agents on NACD-DN Call] FROM         vwSympCMSCombineDisplay "
					+ "WHERE  (Sitename <> 'TOTAL' AND  " +   strCategory 
					+ " AND   (Sitename LIKE ? AND " + sAgentIVR + ")) " + strSkillset + " ORDER BY SiteName";
				
				theCmd.Connection = theConn;
				theCmd.CommandText = strSQL;
				// OLE DB binds ? markers by position, not by name, so the site parameter must be
				// added first and the skillset one second. For example, a site value X becomes
				// "%X%".
				theCmd.Parameters.AddWithValue("@Sitename", "%" + this.lstSitename.SelectedItem.Value + "%");
				if(this.lstSkillset.SelectedItem.Text != "All")
					theCmd.Parameters.AddWithValue("@Skillset", "%" + this.lstSkillset.SelectedItem.Text + "%");
				
				
				theRS = theCmd.ExecuteReader(CommandBehavior.SequentialAccess);

				dg.DataSource = theRS;

				dg.DataBind();
				// Styles cells of the second grid item; with fewer than two items the index throws
				// and the catch below takes over.
				dg.Items[1].Cells[2].Attributes.Add("nowrap","true");
				dg.Items[1].Cells[1].Attributes.Add("style","width:140px");
				dg.Items[1].Cells[2].Attributes.Add("style","width:150px");

				// Closed here on success; the finally block closes them again on every path, which
				// has no effect once they are closed.
				theRS.Close();
				theConn.Close();
			}
			catch (Exception Ex)
			{
					
			}
			finally
			{
				// theRS stays null if the failure came before ExecuteReader, hence the check.
				if(theRS != null)
					theRS.Close();
				theConn.Close();
			}
		}

		/// <summary>
		/// Site, agent/IVR and skillset changes only need the grid requeried with the current
		/// selections.
		/// </summary>
		private void lstSitename_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			GetData();
		}

		private void lstAgentIVR_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			GetData();
		}

		/// <summary>
		/// Rebuilds lstSkillset from the view for the chosen category, then requeries the grid.
		/// These patterns are kept apart from GetData's category filter and are not identical:
		/// Premier also matches "ira" here, and Operations Specialists uses "ops" here against
		/// "ops_spec" there. Edits to one list must be checked against the other.
		/// </summary>
		private void lstCategory_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			string strSQL="";

			OleDbConnection theConn = new OleDbConnection();
			OleDbCommand theCmd = new OleDbCommand();
			OleDbDataReader theRS;

			string strConn = "Provider=SQLOLEDB;Data Source=dashboard-db.example;" + "User ID=YOUR_USER_ID;Password=YOUR_PASSWORD;Initial Catalog=Dashboard;Connect Timeout=1";

			theConn.ConnectionString = strConn;
			theConn.Open();
			// Clearing drops the current skillset choice; after rebinding and inserting "All", the
			// list's first item "All" is what GetData reads as selected.
			lstSkillset.Items.Clear();

			if(this.lstCategory.SelectedItem.Text == "All")
				strSQL = "SELECT  distinct  SkillsetName from vwSympCMSCombineDisplay where skillsetname is not null and skillsetname like '%' Order by SkillsetName";
			else if (this.lstCategory.SelectedItem.Text == "Consumer")
				strSQL = "SELECT  distinct  SkillsetName from vwSympCMSCombineDisplay where skillsetname is not null and skillsetname like '%consumer%' Order by SkillsetName";
			else if(this.lstCategory.SelectedItem.Text == "Premier")
				strSQL = "SELECT  distinct  SkillsetName from vwSympCMSCombineDisplay where skillsetname is not null and (skillsetname like '%prem%' or skillsetname like '%ira%') Order by SkillsetName";
			else if(this.lstCategory.SelectedItem.Text == "Chinese")
				strSQL = "SELECT  distinct  SkillsetName from vwSympCMSCombineDisplay where skillsetname is not null and (skillsetname like '%cantonese%' or skillsetname like '%mandarin%') Order by SkillsetName";
			else if(this.lstCategory.SelectedItem.Text == "Spanish")
				strSQL = "SELECT  distinct  SkillsetName from vwSympCMSCombineDisplay where skillsetname is not null and skillsetname like '%spanish%' Order by SkillsetName";
			else if(this.lstCategory.SelectedItem.Text == "Operations Specialists")
				strSQL = "SELECT  distinct  SkillsetName from vwSympCMSCombineDisplay where skillsetname is not null and skillsetname like '%ops%' Order by SkillsetName";
			else if(this.lstCategory.SelectedItem.Text == "Sales")
				strSQL = "SELECT  distinct  SkillsetName from vwSympCMSCombineDisplay where skillsetname is not null and skillsetname like '%sales%' Order by SkillsetName";
			else if(this.lstCategory.SelectedItem.Text == "Pilot")
				strSQL = "SELECT  distinct  SkillsetName from vwSympCMSCombineDisplay where skillsetname is not null and skillsetname like '%pilot%' Order by SkillsetName";
			else if(this.lstCategory.SelectedItem.Text == "NBBC")
				strSQL = "SELECT  distinct  SkillsetName from vwSympCMSCombineDisplay where skillsetname is not null and skillsetname like '%nbbc%' Order by SkillsetName";
			else if(this.lstCategory.SelectedItem.Text == "OCS")
				strSQL = "SELECT  distinct  SkillsetName from vwSympCMSCombineDisplay where skillsetname is not null and skillsetname like '%ocs%' Order by SkillsetName";
			else if(this.lstCategory.SelectedItem.Text == "CMS")
				strSQL ="SELECT  distinct  SkillsetName from vwSympCMSCombineDisplay where skillsetname is not null and skillsetname like '%cms%' Order by SkillsetName";
			
				
			theCmd.Connection = theConn;
			theCmd.CommandText = strSQL;

			theRS = theCmd.ExecuteReader(CommandBehavior.SequentialAccess);
			lstSkillset.DataSource = theRS;
			lstSkillset.DataTextField = "SkillsetName";
			lstSkillset.DataValueField = "SkillsetName";
			lstSkillset.DataBind();
			theRS.Close();

			theConn.Close();
			lstSkillset.Items.Insert(0,"All");
				
			GetData();
		}

		private void lstSkillset_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			GetData();
		}
	}
}
