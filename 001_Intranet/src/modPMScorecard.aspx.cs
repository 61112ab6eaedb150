/*
 * Builds an HTML project scorecard from MySQL. For each project it compares the average workflow
 * request status with the share of the start-to-due span already elapsed, and the difference picks
 * a row colour. On the first request Page_Load fills the client list, streams a loading overlay
 * and writes rows with an owner column for all clients into litKPI. When the client selection
 * changes, lstClient_SelectedIndexChanged replaces litKPI with rows grouped by category that show
 * the year-end target instead of the owner. Both handlers open a reader through
 * clsDatabaseStuff.FillDataReader, walk it once in query order and close it.
 */
namespace Intranet
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using MySql.Data.MySqlClient;



	/// <summary>
	/// Page code-behind in which the two handlers share no fields beyond the controls; all computed
	/// values live in locals and in the text appended to litKPI.
	/// </summary>
	public class modPMScorecard : System.Web.UI.Page
	{
		/// <summary>
		/// Receives only table row markup, built by concatenation; both handlers reset it to empty
		/// before appending.
		/// </summary>
		protected System.Web.UI.WebControls.Literal litKPI;
		/// <summary>
		/// Bound to pm_client with clientname as text and clientid as value, plus a leading All
		/// item; queries filter by the item's text, never its value.
		/// </summary>
		protected System.Web.UI.WebControls.DropDownList lstClient;
		protected System.Web.UI.WebControls.DropDownList lstProject;
		protected System.Web.UI.WebControls.DropDownList lstTask;

		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.Label lblTotalTasks;
		protected System.Web.UI.WebControls.Label lblOnTime;
		protected System.Web.UI.WebControls.Label lblPastDue;
		protected System.Web.UI.WebControls.Label lblCompleted;
		protected System.Web.UI.WebControls.Label lblNearingDue;
		protected System.Web.UI.WebControls.Label lblLate;
		protected System.Web.UI.WebControls.Label lblClientName;
	
		/// <summary>
		/// Does its work only when the request is not a postback; on postbacks it returns at once
		/// and the table comes from the selection handler.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)	
		{
			if (!IsPostBack)
			{

				// Written straight to the response and flushed, so the browser gets the overlay
				// with id loading before the queries run; the script written at the end of this
				// method hides it by that id.
				Response.Write("<table style='position:absolute' id=loading border=0 align=center height=100% width=100%>");
				Response.Write("<tr>");
				Response.Write("<td align=center>");
				Response.Write("<font face=verdana size=3 color=green>Metrics Loading...<br><img src='graphics/pleasewait2.gif' width='82' height='10' border='0' alt=''></font>");
				Response.Write("</td>");
				Response.Write("</tr>");
				Response.Write("</table>");
				Response.Flush();
	
				int i;
				// Runs 101 times (0 through 100 inclusive), so 202 invisible absolutely positioned
				// divs are sent, with a flush after each pair, before any report content.
				for(i=0;i<=100; i++)
				{
					Response.Write("<div style='position:absolute;top:5px'>&nbsp;</div>");
					Response.Write("<div style='position:absolute;top:5px'>&nbsp;</div>");
					Response.Flush();
				} 

				
				string strSQL;
				MySqlDataReader curClient;
				MySqlDataReader curTasks;
				string strDelimiter = "" + '\"';
				string strDelimiter2 = "" + '\'';
				clsDatabaseStuff mydata = new clsDatabaseStuff();

				// DataBind copies every reader row into list items, which is why the reader can be
				// closed right after binding.
				strSQL = "select clientid,clientname from pm_client order by ClientName";
				curClient = mydata.FillDataReader(strSQL);
				lstClient.DataSource = curClient;

				//Set the properties for the data bound object 
				lstClient.DataTextField = "clientname";
				lstClient.DataValueField = "clientid";
				lstClient.DataBind();
				curClient.Close();
				
				// On a first load nothing else is selected, so the list reports this inserted item
				// as selected and the all-clients query is always the one that runs here.
				lstClient.Items.Insert(0,"All");
				// TargetYearComp is 100 times the days since StartDate over the days from
				// StartDate to DueDate (the /365 on both sides cancels), or 0 before the start.
				// ActualComp is the average status, and variance is actual minus target, each cast
				// to signed. Example: start 100 days ago, a 200-day span and an average status of
				// 40 give a target of 50 and a variance of -10. The target is not capped, so 300
				// elapsed days on that span give 150. A zero span divides by zero, which MySQL
				// returns as NULL and ifnull turns into 0.
				if (lstClient.SelectedItem.Text == "All")
					strSQL = "SELECT     pm_project.Category, owner,pm_project.ProjectName, convert(ifnull(AVG(workflow_request.Status),0),signed) AS 'ActualComp',convert(ifnull(if(datediff(now(),pm_project.StartDate)>0,(100* ABS(datediff(now(),pm_project.StartDate))/365 )/((ABS(datediff(pm_project.DueDate,pm_project.StartDate)))/365),'0'),0),signed) As TargetYearComp,ifnull(targetyearend,0) as targetyearend,convert(ifnull(AVG(workflow_request.Status)-if(datediff(now(),pm_project.StartDate)>0,(100* ABS(datediff(now(),pm_project.StartDate))/365 )/((ABS(datediff(pm_project.DueDate,pm_project.StartDate)))/365),'0'),0),signed) as variance,  pm_client.ClientName FROM         workflow_request INNER JOIN pm_project ON workflow_request.ProjectID = pm_project.ProjectID  INNER JOIN pm_client ON pm_project.ClientID = pm_client.ClientID GROUP BY workflow_request.ProjectID, pm_project.ProjectName, pm_project.Category, pm_project.StartDate, pm_project.DueDate ORDER BY pm_project.ClientID,pm_project.Category,pm_project.ProjectName";
				else
					strSQL = "SELECT     pm_project.Category,owner, pm_project.ProjectName, convert(ifnull(AVG(workflow_request.Status),0),signed) AS 'ActualComp',convert(ifnull(if(datediff(now(),pm_project.StartDate)>0,(100* ABS(datediff(now(),pm_project.StartDate))/365 )/((ABS(datediff(pm_project.DueDate,pm_project.StartDate)))/365),'0'),0),signed) As TargetYearComp,ifnull(targetyearend,0) as targetyearend,convert(ifnull(AVG(workflow_request.Status)-if(datediff(now(),pm_project.StartDate)>0,(100* ABS(datediff(now(),pm_project.StartDate))/365 )/((ABS(datediff(pm_project.DueDate,pm_project.StartDate)))/365),'0'),0),signed) as variance,  pm_client.ClientName FROM         workflow_request INNER JOIN pm_project ON workflow_request.ProjectID = pm_project.ProjectID  INNER JOIN pm_client ON pm_project.ClientID = pm_client.ClientID WHERE ClientName = '" + MySqlHelper.EscapeString(lstClient.SelectedItem.Text) + "' GROUP BY workflow_request.ProjectID, pm_project.ProjectName, pm_project.Category, pm_project.StartDate, pm_project.DueDate ORDER BY pm_project.Category,pm_project.ProjectName";

				// For one client the query matches ClientName against the item's text passed
				// through MySqlHelper.EscapeString and orders by category and project only; either
				// way a client's rows arrive together, which the client header test below depends
				// on.
				curTasks = mydata.FillDataReader(strSQL);
				string strClientName = "";
				// Sentinel, so the first record emits a client header unless a client is literally
				// named nothing.
				string strPreviousClientName = "nothing";
				string strProjectGroup = "";
				string strPreviousProjectGroup = "nothing";
				string strLineToWrite="";
				string strhtmp = "" + '\'';
			

				int recordcounter = 0;	//checking if there are no records to display
				// Flips on every record but only colours placeholder rows for empty project names;
				// project rows use fixed status colours.
				string colorToggle = "#E7E7E7";

				
				litKPI.Text="";


				// Single header above all clients. Its order (blank, Owner, Target, Actual,
				// Variance, hidden Variance %) matches the five cells appended per project below;
				// the hidden sixth column never gets a data cell.
				strLineToWrite = "<tr bgcolor='#e4e4e4'>" +
					"<td width=45% colspan='1' style='BORDER-BOTTOM:1px outset'><b><font color=#3e3e3e>&nbsp;</b></td>"+
					"<td style='BORDER-BOTTOM:1px outset' align='center' width='10%' valign='center'><font style='FONT-SIZE: 11px; COLOR: #3e3e3e; FONT-FAMILY: arial'><b>Owner</b></font></td>"+
					"<td style='BORDER-BOTTOM:1px outset' align='center' width='10%' valign='center'><font style='FONT-SIZE: 11px; COLOR: #3e3e3e; FONT-FAMILY: arial'><b>Target<br>%<br>Completion</b></font></td>" +
					"<td style='BORDER-BOTTOM:1px outset' align='center' width='10%' valign='center'><font style='FONT-SIZE: 11px; COLOR: #3e3e3e; FONT-FAMILY: arial'><b>Actual<br>%<br>Completion</b></font></td>" +
					"\t<td style='BORDER-BOTTOM:1px outset' align='center' width='10%'><font style='FONT-SIZE: 11px; COLOR: #3e3e3e; FONT-FAMILY: arial'><b>Variance<br><br></b></font></td>"+
					"<td style='display:none;BORDER-BOTTOM:1px outset' align='center' width='10%'><font style='FONT-SIZE: 11px; COLOR: #3e3e3e; FONT-FAMILY: arial'><b>Variance<br>(%)<br></b></font></td></tr>";
				
				litKPI.Text = litKPI.Text + strLineToWrite;


				while(curTasks.Read())
				{
					strClientName = curTasks["clientname"].ToString();
					// A maroon header row spanning five columns opens each run of records that
					// share a client name.
					if (strClientName != strPreviousClientName)
					{
						strLineToWrite = "<tr bgcolor='#d7dfe1' height=25>" +
							"<td colspan='5' width='55%' style='BORDER-BOTTOM:1px outset'><font color=maroon><b>" + HttpUtility.HtmlEncode(curTasks["clientname"].ToString()) + "</b></td></tr>";
						strPreviousClientName = strClientName;
						strClientName = curTasks["clientname"].ToString();
						litKPI.Text = litKPI.Text + strLineToWrite;
					}
					if (curTasks["category"].ToString() != "")
						strProjectGroup = curTasks["category"].ToString();

					recordcounter++;  //to make sure at least one record is returned

					// The first record turns #E7E7E7 into #F6F6F6, the second turns it back, and
					// so on; any other value would stay unchanged.
					if (colorToggle == "#E7E7E7")
						colorToggle = "#F6F6F6";		
					else
						if (colorToggle == "#F6F6F6")
						colorToggle = "#E7E7E7";

					// An empty project name yields a placeholder row, and variance is not read for
					// it, so no colour bucket applies.
					if (curTasks["projectname"].ToString() == "")
					{
						strLineToWrite = "<tr bgColor='" +colorToggle +"'>" +

							"\t<td><img align='middle' src='graphics/tabs.gif'></td>" +
							"\t<td colspan=4 >No Projects have been added for this Project Group</td>" +
							"\t<td align='center'></td></tr>";



					}
					else
					{
						// Buckets are tested in order: below -25 red, -25 to -11 amber, above 10
						// green, exactly 0 with zero actual completion brown, anything else white.
						// Traces: -30 is red, -15 amber, -10 white, 12 green, 0 with actual 0
						// brown, 0 with actual 50 white, 5 white. Variance is already an integer
						// from the signed cast, so no fractional value falls between buckets.
						if (Convert.ToInt32(curTasks["variance"]) < -25)	//red
						{
							strLineToWrite = "<tr bgColor='#ff4a4a'>" +
								"\t<td >" + 	HttpUtility.HtmlEncode(curTasks["projectname"].ToString()) +	"</td>" +
								"\t<td  align='middle' style='BORDER-BOTTOM:0px outset'>" + 	HttpUtility.HtmlEncode(curTasks["owner"].ToString()) +	"</td>" +
								"\t<td  align='middle' style='BORDER-BOTTOM:0px outset'>" + 	curTasks["TargetYearComp"].ToString()  +	"%</td>" +
								"\t<td  align='center' style='BORDER-BOTTOM:0px outset'>" + Convert.ToInt16(curTasks["ActualComp"])  +	"%</td>";
						}
						else if (Convert.ToInt32(curTasks["variance"]) >= -25 && Convert.ToInt32(curTasks["variance"]) < -10)		//Amber
						{
							strLineToWrite = "<tr bgColor='#ffff80'>" +
								"\t<td >" + 	HttpUtility.HtmlEncode(curTasks["projectname"].ToString()) +	"</td>" +
								"\t<td  align='middle' style='BORDER-BOTTOM:0px outset'>" + 	HttpUtility.HtmlEncode(curTasks["owner"].ToString()) +	"</td>" +
								"\t<td  align='middle' style='BORDER-BOTTOM:0px outset'>" + 	curTasks["TargetYearComp"].ToString()  +	"%</td>" +
								"\t<td  align='center' style='BORDER-BOTTOM:0px outset'>" + Convert.ToInt16(curTasks["ActualComp"])  +	"%</td>";
						}
						else if (Convert.ToInt32(curTasks["variance"]) >10)   //green		
						{
							strLineToWrite = "<tr bgColor='#9bff9b'>" +
								"\t<td >" + 	HttpUtility.HtmlEncode(curTasks["projectname"].ToString()) +	"</td>" +
								"\t<td  align='middle' style='BORDER-BOTTOM:0px outset'>" + 	HttpUtility.HtmlEncode(curTasks["owner"].ToString()) +	"</td>" +
								"\t<td  align='middle' style='BORDER-BOTTOM:0px outset'>" + 	curTasks["TargetYearComp"].ToString()  +	"%</td>" +
								"\t<td  align='center' style='BORDER-BOTTOM:0px outset'>" + Convert.ToInt16(curTasks["ActualComp"])  +	"%</td>";
						}
						else if (Convert.ToInt32(curTasks["variance"]) == 0 && Convert.ToInt32(curTasks["ActualComp"]) == 0)   //brown		
						{
							strLineToWrite = "<tr bgColor='#cccc99'>" +
								"\t<td >" + 	HttpUtility.HtmlEncode(curTasks["projectname"].ToString()) +	"</td>" +
								"\t<td  align='middle' style='BORDER-BOTTOM:0px outset'>" + 	HttpUtility.HtmlEncode(curTasks["owner"].ToString()) +	"</td>" +
								"\t<td  align='middle' style='BORDER-BOTTOM:0px outset'>" + 	curTasks["TargetYearComp"].ToString()  +	"%</td>" +
								"\t<td  align='center' style='BORDER-BOTTOM:0px outset'>" + Convert.ToInt16(curTasks["ActualComp"])  +	"%</td>";
						}
						else
						{
							strLineToWrite = "<tr bgColor='white'>" +
								"\t<td >" + 	HttpUtility.HtmlEncode(curTasks["projectname"].ToString()) +	"</td>" +
								"\t<td  align='middle' style='BORDER-BOTTOM:0px outset'>" + 	HttpUtility.HtmlEncode(curTasks["owner"].ToString()) +	"</td>" +
								"\t<td  align='middle' style='BORDER-BOTTOM:0px outset'>" + 	curTasks["TargetYearComp"].ToString()  +	"%</td>" +
								"\t<td  align='center' style='BORDER-BOTTOM:0px outset'>" + Convert.ToInt16(curTasks["ActualComp"])  +	"%</td>";
						}

						
						// The variance cell is common to every bucket, so it is appended once
						// after the branch instead of inside each one.
						strLineToWrite = strLineToWrite + "\t<td align='center'><font color=black>" + 	Convert.ToInt32(curTasks["variance"])	+ "</td>";
					
					}

					// Placeholder and project rows both end up here, so the text grows across the
					// whole reader.
					litKPI.Text += strLineToWrite;

				}

				curTasks.Close();
		

				// Written only after the reader is fully consumed, so the overlay stays visible in
				// the browser for as long as the query and row building take.
				Response.Write("<script>loading.style.display='none'</script>");
		
			}
		}

		#region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent attaches Page_Load and the selection handler before base.OnInit
		/// runs, so both are subscribed before the page raises Load or control change events.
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
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.lstClient.SelectedIndexChanged += new System.EventHandler(this.lstClient_SelectedIndexChanged);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

	
		/// <summary>
		/// Rebuilds litKPI for the chosen client, or for all clients when All is chosen. Rows are
		/// grouped by category, with Actual, Target, Target Year End and Variance columns. It
		/// shares nothing with Page_Load's output and issues its own query, which omits the owner
		/// column.
		/// </summary>
		private void lstClient_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			string strSQL;
			MySqlDataReader curTasks;
			string strDelimiter = "" + '\"';
			string strDelimiter2 = "" + '\'';

			clsDatabaseStuff mydata = new clsDatabaseStuff();

			// Same two queries as in Page_Load without owner; row cells here read targetyearend in
			// its place.
			if (lstClient.SelectedItem.Text  == "All")
				strSQL = "SELECT     pm_project.Category, pm_project.ProjectName, convert(ifnull(AVG(workflow_request.Status),0),signed) AS 'ActualComp',convert(ifnull(if(datediff(now(),pm_project.StartDate)>0,(100* ABS(datediff(now(),pm_project.StartDate))/365 )/((ABS(datediff(pm_project.DueDate,pm_project.StartDate)))/365),'0'),0),signed) As TargetYearComp,ifnull(targetyearend,0) as targetyearend,convert(ifnull(AVG(workflow_request.Status)-if(datediff(now(),pm_project.StartDate)>0,(100* ABS(datediff(now(),pm_project.StartDate))/365 )/((ABS(datediff(pm_project.DueDate,pm_project.StartDate)))/365),'0'),0),signed) as variance,  pm_client.ClientName FROM         workflow_request INNER JOIN pm_project ON workflow_request.ProjectID = pm_project.ProjectID  INNER JOIN pm_client ON pm_project.ClientID = pm_client.ClientID GROUP BY workflow_request.ProjectID, pm_project.ProjectName, pm_project.Category, pm_project.StartDate, pm_project.DueDate ORDER BY pm_project.ClientID,pm_project.Category,pm_project.ProjectName";
			else 
				strSQL = "SELECT     pm_project.Category, pm_project.ProjectName, convert(ifnull(AVG(workflow_request.Status),0),signed) AS 'ActualComp',convert(ifnull(if(datediff(now(),pm_project.StartDate)>0,(100* ABS(datediff(now(),pm_project.StartDate))/365 )/((ABS(datediff(pm_project.DueDate,pm_project.StartDate)))/365),'0'),0),signed) As TargetYearComp,ifnull(targetyearend,0) as targetyearend,convert(ifnull(AVG(workflow_request.Status)-if(datediff(now(),pm_project.StartDate)>0,(100* ABS(datediff(now(),pm_project.StartDate))/365 )/((ABS(datediff(pm_project.DueDate,pm_project.StartDate)))/365),'0'),0),signed) as variance,  pm_client.ClientName FROM         workflow_request INNER JOIN pm_project ON workflow_request.ProjectID = pm_project.ProjectID  INNER JOIN pm_client ON pm_project.ClientID = pm_client.ClientID WHERE ClientName = '" + MySqlHelper.EscapeString(lstClient.SelectedItem.Text) + "' GROUP BY workflow_request.ProjectID, pm_project.ProjectName, pm_project.Category, pm_project.StartDate, pm_project.DueDate ORDER BY pm_project.Category,pm_project.ProjectName";
	
			curTasks = mydata.FillDataReader(strSQL);
			

			string strClientName = "";
			// Sentinel, so the first record emits a client header unless a client is literally
			// named nothing.
			string strPreviousClientName = "nothing";
			string strProjectGroup = "";
			// Same sentinel idea for categories; it is set only from non-empty categories.
			string strPreviousProjectGroup = "nothing";
			string strLineToWrite="";
			int recordcounter = 0;	//checking if there are no records to display
			string colorToggle = "#E7E7E7";

			
			// Cleared so the new rows replace, rather than extend, any earlier table text.
			litKPI.Text="";


			while(curTasks.Read())
			{
				strClientName = curTasks["clientname"].ToString();
				// A client header opens each run of records with the same name, relying on the
				// query's ordering to keep them together.
				if (strClientName != strPreviousClientName)
				{
				
					strLineToWrite = "<tr bgcolor='#d7dfe1' height=25>" +
						"<td colspan='5' width='55%' style='BORDER-BOTTOM:1px outset'><font color=maroon><b>" + HttpUtility.HtmlEncode(curTasks["clientname"].ToString()) + "</b></td></tr>";
					strPreviousClientName = strClientName;
					strClientName = curTasks["clientname"].ToString();
                    litKPI.Text = litKPI.Text + strLineToWrite;
				}
				if (curTasks["category"].ToString() != "")
				{
					strProjectGroup = curTasks["category"].ToString();
                    // A category header is emitted only when the category differs from the last
                    // non-empty one. The tracker is not reset at client headers, so a client whose
                    // first category equals the previous client's last category gets no category
                    // header.
                    if (strProjectGroup != strPreviousProjectGroup)
                    {
                        // Column order Actual, Target, Target Year End, Variance matches the cells
                        // appended for each project below.
                        strLineToWrite = "<tr bgcolor='#e4e4e4'>" +
                            "<td width=45% colspan='1' style='BORDER-BOTTOM:1px outset'><b><font color=#3e3e3e>Category:&nbsp;" + HttpUtility.HtmlEncode(curTasks["Category"].ToString()) +
							"</b></td>" +

							"<td style='BORDER-BOTTOM:1px outset' align='center' width='10%' valign='center'><font style='FONT-SIZE: 11px; COLOR: #3e3e3e; FONT-FAMILY: arial'><b>Actual<br>%<br>Completion</b></font></td>" + 
							"\t<td style='BORDER-BOTTOM:1px outset' align='center' width='10%' valign='center'><font style='FONT-SIZE: 11px; COLOR: #3e3e3e; FONT-FAMILY: arial'><b>Target<br>%<br>Completion</b></font></td>" +
							"<td style='BORDER-BOTTOM:1px outset' align='center' width='10%'><font style='FONT-SIZE: 11px; COLOR: #3e3e3e; FONT-FAMILY: arial'><b>Target <br>%<br>Year End</b></font></td>" +
							"<td style='BORDER-BOTTOM:1px outset' align='center' width='10%'><font style='FONT-SIZE: 11px; COLOR: #3e3e3e; FONT-FAMILY: arial'><b>Variance<br>%<br>Difference</b></font></td></tr>";
                        strPreviousProjectGroup = strProjectGroup;
                        strProjectGroup = curTasks["category"].ToString();
                        litKPI.Text = litKPI.Text + strLineToWrite;
					}

				}
				else
				{
					// A record with an empty category gets an unlabelled header row every time,
					// not only on change, and leaves the category tracker as it was.
					strLineToWrite = "<tr bgcolor='#e4e4e4'>" +
						"<td width=45% colspan='1' style='BORDER-BOTTOM:1px outset'><b><font color=#3e3e3e>&nbsp;</b></td>"+
						"<td style='BORDER-BOTTOM:1px outset' align='center' width='10%' valign='center'><font style='FONT-SIZE: 11px; COLOR: #3e3e3e; FONT-FAMILY: arial'><b>Actual<br>%<br>Completion</b></font></td>"+ 
						"\t<td style='BORDER-BOTTOM:1px outset' align='center' width='10%' valign='center'><font style='FONT-SIZE: 11px; COLOR: #3e3e3e; FONT-FAMILY: arial'><b>Target<br>%<br>Completion</b></font></td>" +
						"<td style='BORDER-BOTTOM:1px outset' align='center' width='10%'><font style='FONT-SIZE: 11px; COLOR: #3e3e3e; FONT-FAMILY: arial'><b>Target <br>%<br>Year End</b></font></td>" +
						"<td style='BORDER-BOTTOM:1px outset' align='center' width='10%'><font style='FONT-SIZE: 11px; COLOR: #3e3e3e; FONT-FAMILY: arial'><b>Variance<br>%<br>Difference</b></font></td></tr>";

					litKPI.Text = litKPI.Text + strLineToWrite;


				}
				// Read after the loop to decide whether the empty-result row is needed.
				recordcounter++;  //to make sure at least one record is returned

					 // Same alternation as in Page_Load: #E7E7E7 becomes #F6F6F6 and back again;
					 // it colours only placeholder rows.
					 if (colorToggle == "#E7E7E7")
                            colorToggle = "#F6F6F6";		
					 else
						 if (colorToggle == "#F6F6F6")
                            colorToggle = "#E7E7E7";

				// A placeholder row replaces the metrics when the project name is empty; variance
				// is not read for it.
				if (curTasks["projectname"].ToString() == "")
				{
					strLineToWrite = "<tr bgColor='" + colorToggle + "'>" +
						"\t<td><img align='middle' src='graphics/tabs.gif'></td>" +
						"\t<td colspan=4 >No Projects have been added for this Project Group</td>" +
						"\t<td align='center'></td></tr>";

				}
				else
				{
					// Same colour buckets as Page_Load. {0:n0} prints a number with no decimals
					// and the current culture's group separator, so 1234 prints as 1,234 under
					// en-US. ActualComp and targetyearend are formatted as the reader returns
					// them, while TargetYearComp goes through Convert.ToInt32 first.
					if (Convert.ToInt32(curTasks["variance"]) < -25)	//red
					{
						strLineToWrite = "<tr bgColor='#ff4a4a'>" +
						"\t<td >" + 	HttpUtility.HtmlEncode(curTasks["projectname"].ToString()) +	"</td>" +
						"\t<td  align='middle' style='BORDER-BOTTOM:0px outset'>" + String.Format("{0:n0}", curTasks["ActualComp"])   +	"%</td>" +
						"\t<td  align='middle' style='BORDER-BOTTOM:0px outset'>" + String.Format("{0:n0}", Convert.ToInt32(curTasks["TargetYearComp"]))  +	"%</td>" +
						"\t<td  align='center' style='BORDER-BOTTOM:0px outset'>" + String.Format("{0:n0}", curTasks["targetyearend"])  +	"%</td>";
					}
					else if (Convert.ToInt32(curTasks["variance"]) >= -25 && Convert.ToDouble(curTasks["variance"]) < -10)		//Amber
					{
						strLineToWrite = "<tr bgColor='#ffff80'>" +
						"\t<td >" + 	HttpUtility.HtmlEncode(curTasks["projectname"].ToString()) +	"</td>" +
						"\t<td  align='middle' style='BORDER-BOTTOM:0px outset'>" + String.Format("{0:n0}", curTasks["ActualComp"])  +	"%</td>" +
						"\t<td  align='middle' style='BORDER-BOTTOM:0px outset'>" + String.Format("{0:n0}", Convert.ToInt32(curTasks["TargetYearComp"]))  +	"%</td>" +
						"\t<td  align='center' style='BORDER-BOTTOM:0px outset'>" + String.Format("{0:n0}", curTasks["targetyearend"])  +	"%</td>";
					}
					else if (Convert.ToInt32(curTasks["variance"]) >10)   //green		
					{
						strLineToWrite = "<tr bgColor='#9bff9b'>" +
						"\t<td >" + 	HttpUtility.HtmlEncode(curTasks["projectname"].ToString()) +	"</td>" +
						"\t<td  align='middle' style='BORDER-BOTTOM:0px outset'>" + String.Format("{0:n0}", curTasks["ActualComp"])  +	"%</td>" +
						"\t<td  align='middle' style='BORDER-BOTTOM:0px outset'>" + String.Format("{0:n0}", Convert.ToInt32(curTasks["TargetYearComp"]))  +	"%</td>" +
						"\t<td  align='center' style='BORDER-BOTTOM:0px outset'>" + String.Format("{0:n0}", curTasks["targetyearend"])  +	"%</td>";
					}
					else if (Convert.ToInt32(curTasks["variance"]) == 0 && Convert.ToInt64(curTasks["ActualComp"]) == 0)   //brown		
					{
						strLineToWrite = "<tr bgColor='#cccc99'>" +
						"\t<td >" + 	HttpUtility.HtmlEncode(curTasks["projectname"].ToString()) +	"</td>" +
						"\t<td  align='middle' style='BORDER-BOTTOM:0px outset'>" + String.Format("{0:n0}", curTasks["ActualComp"])  +	"%</td>" +
						"\t<td  align='middle' style='BORDER-BOTTOM:0px outset'>" + String.Format("{0:n0}", Convert.ToInt32(curTasks["TargetYearComp"]))  +	"%</td>" +
						"\t<td  align='center' style='BORDER-BOTTOM:0px outset'>" + String.Format("{0:n0}", curTasks["targetyearend"])  +	"%</td>";
					}
					else
					{
						strLineToWrite = "<tr bgColor='white'>" +
						"\t<td >" + 	HttpUtility.HtmlEncode(curTasks["projectname"].ToString()) +	"</td>" +
						"\t<td  align='middle' style='BORDER-BOTTOM:0px outset'>" + String.Format("{0:n0}", curTasks["ActualComp"])   +	"%</td>" +
						"\t<td  align='middle' style='BORDER-BOTTOM:0px outset'>" + String.Format("{0:n0}", Convert.ToInt32(curTasks["TargetYearComp"]))  +	"%</td>" +
						"\t<td  align='center' style='BORDER-BOTTOM:0px outset'>" + String.Format("{0:n0}", curTasks["targetyearend"])  +	"%</td>";
					}

			
					// The variance cell, formatted with n0 like the other numbers, is appended
					// once for all buckets.
					strLineToWrite = strLineToWrite + "\t<td align='center'><font color=black>" + String.Format("{0:n0}", curTasks["variance"]) + "</td>";
					
				}

				litKPI.Text += strLineToWrite;

			}

			curTasks.Close();

			// Reached only when the query returns no rows, for example a client with no workflow
			// requests, since the inner joins drop projects that have none.
			if (recordcounter == 0)	//to make sure at least one record is returned
			{
			
					strLineToWrite = "<tr bgColor='#f6f6f6'>";
					strLineToWrite = strLineToWrite + "\t\t<td colspan=7 align=left >No Tasks have been added for this Project Group</td>";
					strLineToWrite = strLineToWrite + "\t<td align='center'></td></tr>";
				
				litKPI.Text += strLineToWrite;
			}
		}
	}

	

}
