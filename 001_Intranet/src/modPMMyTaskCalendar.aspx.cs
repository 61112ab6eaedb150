/*
 * Renders a calendar of open workflow tasks for the user named by the UserID request value.
 * Page_Load first flushes a loading banner and padding to the browser. It then works out the
 * user's permission level and display name and fills the shared DataSet ds with tasks whose status
 * is neither 100 nor 'Complete'. That set is narrowed to one owner unless a Power User is viewing
 * all. Calendar1_DayRender later reads ds once per day cell and writes each task due that day as a
 * link with a hover tooltip, so ds must be filled before the calendar renders.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MySql.Data.MySqlClient;
using System.Data.SqlClient;


namespace Intranet
{
	public class modPMMyTaskCalendar : System.Web.UI.Page
	{

		protected System.Web.UI.WebControls.Calendar Calendar1;
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		/// <summary>
		/// Set to 'owner' in the browser by the onchange script added in Page_Load; Page_Load reads
		/// it on the next form post to choose the owner-filtered query.
		/// </summary>
		protected System.Web.UI.HtmlControls.HtmlInputHidden hdnType;
		
		
		protected System.Web.UI.WebControls.DropDownList lstOwner;
        protected System.Web.UI.HtmlControls.HtmlTable tblAssigned;

		
		private void Page_Load(object sender, System.EventArgs e)
		{

            MySqlDataReader dr;

            //Initialize a database connection
            clsDatabaseStuff dbs = new clsDatabaseStuff();


            //SQL
            string strSQL = "";

            //Write out the Loading Layer
            Response.Write("<table style='position:absolute' id=loading border=0 align=center height=100% width=100%><tr><td align=center><font face=verdana size=3 color=green>Events Loading...<br><img src='graphics/pleasewait2.gif' width='82' height='10' border='0' alt=''></font></td></tr></table>");
            // Sends the banner to the browser at once so it shows while the queries below run;
            // later output follows it in the same response.
            Response.Flush();


            //This is a hack that fixes IE and its flaw. IE won't show any part of the DOM if the pag
            //is > 12K bytes.  Gee Thanks Microsoft. This tricks IE into thinking the page is > 50K
            int w = 0;
            // w runs from 0 through 100 inclusive, so 101 passes write 202 empty absolutely
            // positioned divs, flushing after each pass.
            for (w = 0; w <= 100; w++)
            {
                Response.Write("<div style='position:absolute;top:5px'>&nbsp;</div>");
                Response.Write("<div style='position:absolute;top:5px'>&nbsp;</div>");
                Response.Flush();
            }
            

            // This only marks the hidden field in the browser; the server sees the value when the
            // form is next posted.
            lstOwner.Attributes.Add("onchange", "document.Form1.hdnType.value='owner';");
       

            string strUser;
            string strPermissions;
            string strUName;

            //Get the user login from the query string
            strUser = Request["UserID"];

            //Set the default permission
            strPermissions = "";
            // strUName stays empty for admin, whose Power User queries never filter by name.
            strUName = "";

            if (strUser.ToLower() == "admin")
            {
                strPermissions = "Power User";
            }
            else if (strUser.StartsWith("guest"))
            {
                //A guest logged in if they typed an ID instead of a number
                strPermissions = "Read Only";
                strUName = "Guest";
            }
            else
            {
                //Get the permissions for the user
                strSQL = "select fname,lname,userlevel from user_info,pm_users where user_info.userid = pm_users.userid and  user_info.userid = '" + MySqlHelper.EscapeString(strUser) + "'";
                // Looks the user up by id in user_info joined with pm_users; an id with no
                // matching pair of rows returns nothing and falls to the guest branch below.
                dr = dbs.FillDataReader(strSQL);

                if (dr.Read())
                {
                    strPermissions = dr["userlevel"].ToString();
                    // The name is first name, a space and last name, the same form the owner list
                    // shows and the queries below match against assignedto.
                    strUName = dr["fname"].ToString() + ' ' + dr["lname"].ToString();
                }
                else
                {
                    //Hide the table because they aren't assigned to any projects
                    tblAssigned.Visible = false;

                    //It's not a user and not admin
                    strPermissions = "Read Only";
                    strUName = "Guest";
                }

                // A userlevel other than these three leaves tblAssigned as it was, except that the
                // not-found branch above has already hidden it.
                if (strPermissions == "Read Only")
                {
                    //Read Only users can only see their projects
                    tblAssigned.Visible = false;
                    
                }
                else if (strPermissions == "User")
                {
                    //Users can only see their assigned projects
                    tblAssigned.Visible = false;
                }
                else if (strPermissions == "Power User")
                {
                    //Populate the assigned td and make it visible
                    tblAssigned.Visible = true;
                }			
				
				
				dr.Close();
            }


            //Set up the calendar stuff
            if (hdnType.Value == "owner")
            {

                // This block fills ds through a data adapter on a connection opened here; the rows
                // stay in ds after the connection closes, and Calendar1_DayRender reads them from
                // there.
                String sCon = "Database=intranet; Data Source=localhost;User Id=user1;Password=YOUR_PASSWORD";

                MySqlConnection sqlCon = new MySqlConnection(sCon);
                sqlCon.Open();



                if (strPermissions == "Power User")
                {
                    // lstOwner is bound only on the first request, so on a post its items and
                    // selection come back from view state; choosing All drops the owner filter.
                    if (lstOwner.SelectedItem.Text == "All")
                    {
                        strSQL = "select projectname,subject As EventText,deploymentdate as EventDate,assignedto as owner ,workflow_request.status from workflow_request,pm_project where workflow_request.projectid = pm_project.projectid  and (workflow_request.status <> 100 AND workflow_request.Status <> 'Complete')";
                    }
                    else
                    {
                        strSQL = "select projectname,subject As EventText,deploymentdate as EventDate,assignedto as owner ,workflow_request.status from workflow_request,pm_project where workflow_request.projectid = pm_project.projectid  and (workflow_request.status <> 100 AND workflow_request.Status <> 'Complete') and workflow_request.assignedto = '" + MySqlHelper.EscapeString(lstOwner.SelectedItem.Text) + "'";
                    }
                }
                else
                {

                    // Below Power User, only tasks assigned to the user's own full name are shown;
                    // a guest's name is 'Guest'.
                    strSQL = "select projectname,subject As EventText,deploymentdate as EventDate,assignedto as owner ,workflow_request.status from workflow_request,pm_project where workflow_request.projectid = pm_project.projectid  and (workflow_request.status <> 100 AND workflow_request.Status <> 'Complete') and workflow_request.assignedto = '" + MySqlHelper.EscapeString(strUName) + "'";
                }


                MySqlDataAdapter sqlComm = new MySqlDataAdapter(strSQL, sqlCon);

                // Fill adds a table named "Table" to ds; only one of the two branches runs per
                // request, so it is filled once.
                sqlComm.Fill(ds, "Table");

                sqlCon.Close();
            }
            else
            {
                String sCon = "Database=intranet; Data Source=localhost;User Id=user1;Password=YOUR_PASSWORD";

                MySqlConnection sqlCon = new MySqlConnection(sCon);
                sqlCon.Open();

                // With no owner post, a Power User sees every open task and anyone else only their
                // own.
                if (strPermissions == "Power User")
                {
                    strSQL = "select projectname,subject As EventText,deploymentdate as EventDate,assignedto as owner ,workflow_request.status from workflow_request,pm_project where workflow_request.projectid = pm_project.projectid  and (workflow_request.status <> 100 AND workflow_request.Status <> 'Complete')";
                }
                else
                {
                    strSQL = "select projectname,subject As EventText,deploymentdate as EventDate,assignedto as owner ,workflow_request.status from workflow_request,pm_project where workflow_request.projectid = pm_project.projectid  and (workflow_request.status <> 100 AND workflow_request.Status <> 'Complete') and workflow_request.assignedto = '" + MySqlHelper.EscapeString(strUName) + "'";
                }

                MySqlDataAdapter sqlComm = new MySqlDataAdapter(strSQL, sqlCon);

                sqlComm.Fill(ds, "Table");

                sqlCon.Close();
            }

            
            // Put user code to initialize the page here
            if (!IsPostBack)
            {
                
				// Full names are bound as both text and value so the selected text can be compared
				// directly with assignedto.
				strSQL = "select concat(fname,' ',lname) as name from user_info,pm_users where user_info.userid = pm_users.userid";

                dr = dbs.FillDataReader(strSQL);

                //Bind the data

                lstOwner.DataSource = dr;
                lstOwner.DataTextField = "name";
                lstOwner.DataValueField = "name";
                lstOwner.DataBind();
				
				dr.Close();

                //Add an "All" Tag
                lstOwner.Items.Insert(0, "All");

            }


		}

        /// <summary>
        /// Handles Calendar1's DayRender, which fires once for each day cell shown, and scans every
        /// row of ds on each call. A day with tasks gets its number, one line break and one link
        /// per task. When ds holds dated rows, a day with none gets its number followed by three
        /// line breaks.
        /// </summary>
        public void Calendar1_DayRender(Object sender, DayRenderEventArgs e)
        {

            string strQuote;

            // strQuote is one double-quote character, used to wrap the onmouseover attribute so
            // the script inside it can use single quotes.
            strQuote = "" + '"';
            string date;
            string group;
            // group records the EventDate string of the row that last reset this cell; it starts
            // at a value no date string equals, so the first task on the day replaces the padding.
            group = "9";
            foreach (DataRow r in ds.Tables["Table"].Rows)
            {
                // Rows whose EventDate is DBNull are skipped before the cast to DateTime below,
                // which would throw on them.
                if (r["EventDate"].ToString() != System.DBNull.Value.ToString())
                {

                    DateTime myeventday;
                    myeventday = (DateTime)r["EventDate"];

                    if (!(e.Cell.Text.StartsWith("" + e.Day.DayNumberText)))
                    {
                        e.Cell.Text = "" + e.Day.DayNumberText + "<br><br><br>";
                    }

                    date = r["EventDate"].ToString();

                    // Equals compares the full DateTime, so a task matches only when its EventDate
                    // equals the cell's date at midnight exactly.
                    if (myeventday.Equals(e.Day.Date))
                    {
                        // Example: two tasks on the 5th; the first resets the cell to "5<br>" and
                        // sets group, the second has the same date string and only appends its
                        // link.
                        if (date != group)
                        {
                            e.Cell.Text = ("" + e.Day.DayNumberText + "<br>");
                            group = r["EventDate"].ToString();
                        }

                        // The tooltip markup is a single-quoted script string inside a
                        // double-quoted attribute, so each value goes through TipEncode; the
                        // string and the ddrivetip call are closed further down.
                        e.Cell.Text = e.Cell.Text + "<a href='details' onclick='return false' onmouseover=" + strQuote + "ddrivetip('<table><tr><td valign=top><b>Project:</b></td><td>" + TipEncode(r["ProjectName"].ToString()) + "</td></tr><tr><td valign=top><b>Task:</b></td><td>" + TipEncode(r["EventText"].ToString()) + "</td></tr><tr><td valign=top><b>Owner:</b></td><td>" + TipEncode(r["owner"].ToString()) + "</td></tr>";


                        DateTime today;
                        DateTime nearing;
                        DateTime due;
                        today = DateTime.Now;
                        nearing = DateTime.Now;

                        due = Convert.ToDateTime(r["eventdate"]);
                        int remain;
                        // remain is whole days until due, truncated toward zero: due 36 hours
                        // ahead gives 1, 10 hours ago gives 0, 30 hours ago gives -1.
                        remain = due.Subtract(nearing).Days;

                        string dueStatus;

                        // With the time now 14:00, a task due today at 00:00 is 14 hours past with
                        // remain 0, so it is Due Today; one due yesterday at 00:00 is 38 hours
                        // past with remain -1, so Past Due. A due time later today also gives 0
                        // but falls to Nearing Due.
                        if (remain == 0 && due <= nearing)
                        {
                            dueStatus = "<font color=red><b>Due Today</b></font>";
                        }
                        else if (Convert.ToDateTime(r["eventdate"]) < today)
                        {
                            dueStatus = "<font color=red><b>Past Due</b></font>";
                        }
                        else if (Convert.ToDateTime(r["eventdate"]) > today && remain < 7)
                        {
                            dueStatus = "<font color=orange><b>Nearing Due</b></font>";
                        }
                        else if (r["status"].ToString() == "Complete" || r["status"].ToString() == "Open" || r["status"].ToString() == "Pending" || r["status"].ToString() == "Assigned")
                        {
                            // Only tasks 7 or more days out reach the status text; a named status
                            // is shown as it is, and any other value is shown as a percent.
                            dueStatus = r["status"].ToString();
                        }
                        else
                        {
                            dueStatus = r["status"].ToString() + "%";
                        }
                        e.Cell.Text = e.Cell.Text + "<tr><td valign=top><b>Status:</b></td><td>" + dueStatus + "</td></tr>'";


                        // The visible label is plain cell content, so it is HTML-encoded once, not
                        // run through TipEncode.
                        e.Cell.Text = e.Cell.Text + ")" + strQuote + " onmouseout='hideddrivetip()'><table bgcolor=aliceblue style='border-top:1px solid black;border-right:1px solid black;border-left:1px solid black;border-bottom:1px solid black;' bgcolor=white border=0 cellpadding=3 font style='font-size:10px' cellspacing=0><tr><td>" + HttpUtility.HtmlEncode(r["EventText"].ToString()) + "&nbsp;<font color=maroon>(" + HttpUtility.HtmlEncode(r["Owner"].ToString()) + ")</td></tr></table></a><table cellpadding=0 cellspacing=0><tr><td><font style='font-size:1px'>&nbsp;</font></td></tr></table>";



                    }
                }
            }
            
        }
		
		/// <summary>
		/// Created per request; Page_Load fills its "Table" and Calendar1_DayRender reads it.
		/// </summary>
		DataSet ds = new DataSet();

		/// <summary>
		/// Encodes twice because the value passes through two parsers: the browser decodes the
		/// attribute once, and the script then receives text that is still HTML-encoded, with no
		/// raw single quote or backslash to end its string. Example: a'b becomes a&amp;#39;b, then
		/// a&amp;amp;#39;b in the page, and a&amp;#39;b again inside the script.
		/// </summary>
		private static string TipEncode(string s)
		{
			string inner = HttpUtility.HtmlEncode(s).Replace("'", "&#39;").Replace("\\", "&#92;");
			return HttpUtility.HtmlEncode(inner);
		}
		

		



		#region Web Form Designer generated code
		/// <summary>
		/// Calls InitializeComponent before base.OnInit so Page_Load and the list handler are
		/// subscribed before the Load event fires.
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
			this.lstOwner.SelectedIndexChanged += new System.EventHandler(this.lstOwner_SelectedIndexChanged);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		private void lstOwner_SelectedIndexChanged(object sender, System.EventArgs e)
		{
		
		}
	}
}
