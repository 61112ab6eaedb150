/*
 * Serves a page for one OLAP report where the user named by the UserID request value saves,
 * replaces and deletes named pivot views. Each load reads the company name and applies any Save or
 * Delete action before listing views, so the list shows the change. Views owned by the user or
 * marked public fill a select element, with hidden inputs holding each view's details by position.
 * The report's OLAP server, database and cube then go into script fragments that set up a
 * client-side Pivot object.
 */
namespace Intranet
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Globalization;
	using MySql.Data.MySqlClient;

	public class view_report_olap : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Literal	litViewsSelect;
		protected System.Web.UI.HtmlControls.HtmlInputButton cmdDelete;
		protected System.Web.UI.WebControls.Literal	litViewsInfo;
		protected System.Web.UI.WebControls.Literal	litOLAPDataSource;
		protected System.Web.UI.WebControls.Literal litOLAPDataMember;
		protected System.Web.UI.WebControls.Literal	litOLAPXMLData;
		protected System.Web.UI.WebControls.Literal	litOLAPConnection;
		protected System.Web.UI.WebControls.Literal	litOLAPConnection2;
		protected System.Web.UI.WebControls.Label lblReportName;
		protected System.Web.UI.WebControls.Label lblPrintDate;
		protected System.Web.UI.WebControls.Label lblUserName;

		/// <summary>
		/// Prepares text for a single-quoted SQL literal by doubling backslashes and single quotes,
		/// so "O'Brien" becomes "O''Brien"; null stays null and concatenates as empty text.
		/// </summary>
		private static string SqlText(string value)
		{
			if (value==null)
				return null;
			return value.Replace("\\", "\\\\").Replace("'", "''");
		}

		/// <summary>
		/// Parses to a whole number or falls back to 0, so a missing or bad ReportID selects report
		/// 0.
		/// </summary>
		private static string SqlNumber(string value)
		{
			long number;
			long.TryParse(value, out number);
			return number.ToString();
		}

		private void Page_Load(object sender, System.EventArgs e)
		{		
			string mySQL="";
			// This UserID request value is the owner in every view query below.
			string mySession=Request["UserID"];
			// A one-character string holding a double quote, used to quote values in the generated
			// HTML and script.
			string myDQ="" + '"' + "";
			string mySQ="" + '\'' + "";

			MySqlDataReader MyDataReader;
			clsDatabaseStuff DatabaseStuff = new clsDatabaseStuff();		
			System.Globalization.DateTimeFormatInfo myDate=new System.Globalization.DateTimeFormatInfo();
						
			//Get Company's Name
			mySQL="SELECT CompanyName FROM intranet";
			MyDataReader=DatabaseStuff.FillDataReader(mySQL);
			MyDataReader.Read();
			this.lblUserName.Text=MyDataReader["CompanyName"].ToString();
			MyDataReader.Close();	

			if (Request["Action"]=="Save")
			{

				string myPublic="";

				if (Request["Public"]=="true")
					myPublic="Y";
				else
					myPublic="N";

				//Insert New Record
				if (Request["NewViewName"]!=Request["OrigViewName"])  
				{
					mySQL= "INSERT INTO data_reports_olapviews(ReportID,Owner,Public,ViewName,ViewDesc,Presentation) "
                          +" VALUES(" + SqlNumber(Request["ReportID"]) + ",'" + SqlText(mySession)
						  +"','" + myPublic + "','" + SqlText(Request["NewViewName"]) + "'";
					mySQL = mySQL + ",'" + SqlText(Request["ViewDesc"]) + "',";
					mySQL = mySQL + "'" + SqlText(Request["Presentation"]) + "')";

					// Any error from the insert is caught and dropped, so the page still builds
					// the list.
					try
					{
						DatabaseStuff.ExecuteSQL(mySQL);
					}
					catch(Exception)
					{
					}
				}
				else //Updates Existing Record
				{
					// Replacing means deleting this owner's view with the original name for this
					// report, then inserting the posted values afresh.
					mySQL="delete from data_reports_olapviews where reportid = " + SqlNumber(Request["ReportID"]) + " and viewname = '" + SqlText(Request["OrigViewName"]) + "' and owner = '" + SqlText(mySession) + "'";
					DatabaseStuff.ExecuteSQL(mySQL);

					mySQL= "INSERT INTO data_reports_olapviews(ReportID,Owner,Public,ViewName,ViewDesc,Presentation) "
						+ " VALUES(" + SqlNumber(Request["ReportID"]) + ",'" + SqlText(mySession)
						+ "'" + ",'" + myPublic + "','" + SqlText(Request["NewViewName"]) + "'";
					mySQL = mySQL + ",'" + SqlText(Request["ViewDesc"]) + "',";
					mySQL = mySQL + "'" + SqlText(Request["Presentation"]) + "')";

					DatabaseStuff.ExecuteSQL(mySQL);
				}
			}

			if (Request["Action"]=="Delete")
			{
				// Matches on owner and view name only, so the name goes from all of this owner's
				// reports.
				mySQL="DELETE FROM data_reports_olapviews WHERE Owner = '" + SqlText(mySession)  + "' AND ViewName = '" + SqlText(Request["ViewToDelete"]) + "'";
				DatabaseStuff.ExecuteSQL(mySQL);
			}

			string mySelectSQL="";
			string mySelectInfo="";

			//Get all Views available for this User to be used in LISTBOX
			mySQL="SELECT ViewName,ViewDesc,Presentation,Public,Owner FROM data_reports_olapviews WHERE (Owner = '" + SqlText(mySession) + "' OR Public = 'Y') AND ReportID = " + SqlNumber(Request["ReportID"]);	
			MyDataReader=DatabaseStuff.FillDataReader(mySQL);

			string mySelect="<select name=Views style='width=280px;height=20px;font-face=verdana;font-size:12px'  " + "onChange='ChangeView()'>";
			int count=0;
			// Each row adds an option carrying the HTML-encoded Presentation, plus hidden inputs
			// numbered by count, so the third view gets Desc2, Owner2 and PublicView2 to match
			// option index 2; single quotes also become &#39; because those attributes are
			// single-quoted.
			while(MyDataReader.Read())
			{
				//Populate Select
				mySelectSQL= mySelectSQL + "<option value=" + myDQ
					+ (Server.HtmlEncode(MyDataReader["Presentation"].ToString())) + myDQ + ">" 
					+ Server.HtmlEncode(MyDataReader["ViewName"].ToString()) + "</option>";

				//Populate View Info
				mySelectInfo=mySelectInfo + "<input type=hidden name=Desc" + count + " value='" + Server.HtmlEncode(MyDataReader["ViewDesc"].ToString()).Replace("'", "&#39;") + "'>" +
					"<input type=hidden name=Owner" + count + " value='" + Server.HtmlEncode(MyDataReader["Owner"].ToString()).Replace("'", "&#39;") + "'>"
					+ "<input type=hidden name=PublicView" + count + " value='" + Server.HtmlEncode(MyDataReader["Public"].ToString()).Replace("'", "&#39;") + "'>";

				count = count+1;
			}
			MyDataReader.Close();

			litViewsSelect.Text =mySelect+mySelectSQL + "</select>";	
			litViewsInfo.Text=mySelectInfo;

			//Load Report Info	
			mySQL="SELECT ReportName,OLAPServer,OLAPDB,OLAPCube FROM data_reports WHERE ReportID = " + SqlNumber(Request["ReportID"]);	
			MyDataReader=DatabaseStuff.FillDataReader(mySQL);
			// Reads one report row; name, server, database and cube all come from it.
			MyDataReader.Read();

			//Report Name
			this.lblReportName.Text=MyDataReader["ReportName"].ToString();
  
			//Print Date
			this.lblPrintDate.Text=System.DateTime.Today.ToShortDateString();
		
			string myServer=MyDataReader["OLAPServer"].ToString();
			string myDatabase=MyDataReader["OLAPDB"].ToString();
            string myCube=MyDataReader["OLAPCube"].ToString();
		
			MyDataReader.Close();
    
			//Data that is independant of the View
			mySQL="SELECT Presentation FROM data_reports_olapviews WHERE (Owner = '" + SqlText(mySession) + "' OR Public = 'Y') AND ReportID = " + SqlNumber(Request["ReportID"]);	
			MyDataReader=DatabaseStuff.FillDataReader(mySQL);

			// Only tests whether any view exists: if so, the script loads the pivot from the
			// selected option's Presentation, otherwise it binds straight to the report's database
			// and cube.
			if (MyDataReader.Read())
			{				
				litOLAPXMLData.Text="Pivot.XMLData = Views.value";
				litOLAPDataSource.Text="";
				litOLAPDataMember.Text="";
			}
			else
			{
				this.litOLAPXMLData.Text="";
				this.litOLAPDataSource.Text="Pivot.Datasrc = " + myDQ + myDatabase + myDQ + "";
				this.litOLAPDataMember.Text="Pivot.Datamember = " + myDQ + myCube + myDQ + "";
			}
			MyDataReader.Close();

            //Data connection
			this.litOLAPConnection.Text="Pivot.ConnectionString = " + myDQ + "Provider=MSOLAP;Integrated Security=SSPI;Data Source=" + myServer + ";Initial Catalog=" + myDatabase + "" + myDQ + "";
			this.litOLAPConnection2.Text="Pivot.ConnectionString = " + myDQ + "Provider=MSOLAP;Integrated Security=SSPI;Data Source=" + myServer + ";Initial Catalog=" + myDatabase + "" + myDQ + "";

		}

		/// <summary>
		/// Deletes views whose owner is the value in mySession and whose name is the posted
		/// ViewToDelete.
		/// </summary>
		private void cmdDelete_ServerClick(object sender, System.EventArgs e)
		{
			//Delete View from DB
			clsDatabaseStuff DatabaseStuff = new clsDatabaseStuff();
			string mySession="s";
			string mySQL;
			mySQL="DELETE FROM data_reports_olapviews  WHERE Owner = '" + mySession + "' AND ViewName = '" + SqlText(Request["ViewToDelete"]) + "'";
			DatabaseStuff.ExecuteSQL(mySQL);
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
		    this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
