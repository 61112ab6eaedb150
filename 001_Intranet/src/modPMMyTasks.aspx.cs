/*
 * Lists open workflow tasks in the dg1 grid for the user named by the UserID request value.
 * Page_Load works out that user's permission level and full name and picks a query for all open
 * tasks, the user's own tasks or none. It binds dg1 from that query and saves the query text in
 * ViewState["SQL"]. Changing the owner list rebuilds the query with an owner filter, and sorting
 * appends an ORDER BY to the saved query, toggling the direction through ViewState["Sort"].
 * SetItem reformats each data row as it binds.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MySql.Data.MySqlClient;
using System.Data.SqlClient;
using System.Web.Mail; 

namespace Intranet
{
	public class modPMMyTasks : System.Web.UI.Page
	{
        //DataGrid objects for assigned and unassigned tasks
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.DataGrid dg;
        protected System.Web.UI.WebControls.DataGrid dg1;
        protected System.Web.UI.WebControls.DropDownList lstOwner;
        protected System.Web.UI.HtmlControls.HtmlTable tblAssigned;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hdnType;
        protected System.Web.UI.WebControls.Literal litFavorites;

		private void Page_Load(object sender, System.EventArgs e)
		{
            MySqlDataReader dr;

            //String to store the query
            string strSQL;

            //Initialize a db connection
            clsDatabaseStuff dbs = new clsDatabaseStuff();

            string strUser;
            string strPermissions;
            string strUName;

            //Get the user login from the query string
            strUser = Request["UserID"];

            //Set the default permission
            strPermissions = "";

            lstOwner.Attributes.Add("onchange", "document.Form1.hdnType.value='owner';");

            

            // admin skips the user lookup and is treated as a Power User who sees every open task.
            if (strUser.ToLower() == "admin")
            {
                //Admin can see everything
                strPermissions = "Power User";


                //Populate the assigned datagrid
                strSQL = "select projectname,pm_project.projectid,requestid as taskid,subject ,deploymentdate ,assignedto ,workflow_request.priority,workflow_request.requestor,requesttype,requestdate,workflow_request.status from workflow_request,pm_project where (workflow_request.status <> 100 AND workflow_request.Status <> 'Complete')   AND workflow_request.projectid = pm_project.projectid";

                // Saved without ORDER BY so dg_SortClick can append one; Page_Load rewrites it on
                // every request, before any sort or owner-change event runs.
                ViewState["SQL"] = strSQL;

                dr = dbs.FillDataReader(strSQL);


                //Bind 
                dg1.DataSource = dr;
                dg1.DataBind();
				
				dr.Close();
            }
            else if (strUser.StartsWith("guest"))
            {
                //A guest logged in if they typed an ID instead of a number
                strPermissions = "Read Only";
                // The guest branch binds nothing and saves no query.
                strUName = "Guest";

                //Hide the assigned table
                tblAssigned.Visible = false;

            }
            else
            {
                //Get the permissions for the user
                strSQL = "select fname,lname,userlevel from user_info,pm_users where user_info.userid = pm_users.userid and  user_info.userid = '" + MySqlHelper.EscapeString(strUser) + "'";
                // Looks the user up by id in user_info joined with pm_users; no matching row falls
                // to the guest defaults below.
                dr = dbs.FillDataReader(strSQL);

                if (dr.Read())
                {
                    strPermissions = dr["userlevel"].ToString();
                    strUName = dr["fname"].ToString() + ' ' + dr["lname"].ToString();
                }
                else
                {
                    //It's not a user and not admin
                    strPermissions = "Read Only";
                    strUName = "Guest";
                }

                
                // Each branch below opens dr again for its own query; a userlevel outside these
                // three binds nothing and only closes the lookup reader at the end.
                if (strPermissions == "Read Only")
                {
                    //Read Only users see no tasks
                    tblAssigned.Visible = false;
                    
                    //Populate the assigned datagrid
                    strSQL = "select projectname,pm_project.projectid,requestid as taskid,subject ,deploymentdate ,assignedto ,workflow_request.priority,workflow_request.requestor,requesttype,requestdate,workflow_request.status from workflow_request,pm_project where (workflow_request.status <> 100 AND workflow_request.Status <> 'Complete')   AND workflow_request.projectid = pm_project.projectid AND AssignedTo = '99999'";

                    ViewState["SQL"] = strSQL;

                    dr = dbs.FillDataReader(strSQL);


                    //Bind 
                    dg1.DataSource = dr;
                    dg1.DataBind();
					
					dr.Close();
                }

                else if (strPermissions == "User")
                {
                    //Users can only see their assigned projects
                    tblAssigned.Visible = false;
                    

                    // The filter matches assignedto against the full name built above, the same
                    // form the owner list shows.
                    strSQL = "select projectname,pm_project.projectid,requestid as taskid,subject ,deploymentdate ,assignedto ,workflow_request.priority,workflow_request.requestor,requesttype,requestdate,workflow_request.status from workflow_request,pm_project where (workflow_request.status <> 100 AND workflow_request.Status <> 'Complete')   AND workflow_request.projectid = pm_project.projectid AND AssignedTo = '" + MySqlHelper.EscapeString(strUName) + "'";
                    dr = dbs.FillDataReader(strSQL);

                    ViewState["SQL"] = strSQL;


                    //Bind 
                    dg1.DataSource = dr;
                    dg1.DataBind();
					
					dr.Close();
                }
                else if (strPermissions == "Power User")
                {
                    //Populate the assigned td and make it visible
                    tblAssigned.Visible = true;

                    //Populate the assigned datagrid
                    strSQL = "select projectname,pm_project.projectid,requestid as taskid,subject ,deploymentdate ,assignedto ,workflow_request.priority,workflow_request.requestor,requesttype,requestdate,workflow_request.status from workflow_request,pm_project where (workflow_request.status <> 100 AND workflow_request.Status <> 'Complete')   AND workflow_request.projectid = pm_project.projectid ";

                    ViewState["SQL"] = strSQL;

                    dr = dbs.FillDataReader(strSQL);


                    //Bind
                    dg1.DataSource = dr;
                    dg1.DataBind();
					
					dr.Close();
                }			
				
				
				dr.Close();
            }
           
            // Put user code to initialize the page here
            if (!IsPostBack)
            {
                
				strSQL = "select concat(fname,' ',lname) as name from user_info,pm_users where user_info.userid = pm_users.userid";

                dr = dbs.FillDataReader(strSQL);

                //Bind the data

                lstOwner.DataSource = dr;
                lstOwner.DataTextField = "name";
                lstOwner.DataValueField = "name";
                lstOwner.DataBind();
				
				dr.Close();

                //Add an "All" Tag
                lstOwner.Items.Insert(0, "Unassigned");
                // Both inserts go to index 0, so All ends up first and Unassigned second.
                lstOwner.Items.Insert(0, "All");


            }


		}

        /// <summary>
        /// Decodes before encoding so text that arrives already encoded is not encoded twice: "a
        /// &amp;amp; b" and "a &amp; b" both come out as "a &amp;amp; b".
        /// </summary>
        private static string CellText(string s)
        {
            return HttpUtility.HtmlEncode(HttpUtility.HtmlDecode(s));
        }

        /// <summary>
        /// Builds a value for a single-quoted script string inside a double-quoted attribute.
        /// Backslashes and single quotes are escaped for the script, then the whole value is
        /// attribute-encoded, which the browser undoes before the script runs. Example: a\b becomes
        /// a\\b, which the script reads as a\b.
        /// </summary>
        private static string TipText(string s)
        {
            return HttpUtility.HtmlAttributeEncode(CellText(s).Replace("\\", "\\\\").Replace("'", "\\'"));
        }

        /// <summary>
        /// Runs for each grid item as dg1 binds; header, footer and other item types are left
        /// alone. Cells are read by fixed index, so moving a grid column changes what each tooltip
        /// label shows. Cell 1 is read for the tooltip before it is overwritten with the project
        /// and link text.
        /// </summary>
        public void SetItem(Object sender, System.Web.UI.WebControls.DataGridItemEventArgs e)
        {
            string strQuote;

            strQuote = "" + '"';

            //Fill in the ProjectName.  Fill it in ontop of the ProjectID
            if ((e.Item.ItemType == ListItemType.Item) || (e.Item.ItemType == ListItemType.AlternatingItem))
            {


                ((System.Web.UI.WebControls.TableCell)(e.Item.Cells[1])).Text = "<b>Project:</b>&nbsp;" + CellText(e.Item.Cells[5].Text) + "<br><a href='details' onclick='return false' onmouseover=" + strQuote + "ddrivetip('<table><tr><td valign=top><b>Project:</b></td><td>" + TipText(e.Item.Cells[5].Text) + "</td></tr><tr><td valign=top><b>Task:</b></td><td>" + TipText(e.Item.Cells[1].Text) + "</td></tr><tr><td valign=top><b>Requestor:</b></td><td>" + TipText(e.Item.Cells[7].Text) + "</td></tr><tr><td valign=top><b>Owner:</b></td><td>" + TipText(e.Item.Cells[6].Text) + "</td></tr><tr><td valign=top><b>Type:</b></td><td>" + TipText(e.Item.Cells[8].Text) + "</td></tr><tr><td valign=top><b>Request Date:</b></td><td>" + TipText(e.Item.Cells[9].Text) + "</td></tr></table>')" + strQuote  +  " onmouseout='hideddrivetip()'>" + CellText(e.Item.Cells[1].Text) + "</a>";




                //Add a % to the status
                if ((e.Item.Cells[3].Text != "Open") && (e.Item.Cells[3].Text != "Complete") && (e.Item.Cells[3].Text != "Pending") && (e.Item.Cells[3].Text != "Assigned"))
                {
                    // Named statuses stay as they are; any other value, such as 40, is shown as
                    // 40%.
                    e.Item.Cells[3].Text = e.Item.Cells[3].Text  + "%";
                }
				
				DateTime today;
				DateTime nearing;
				DateTime due;
				today = DateTime.Now;
				nearing = DateTime.Now;
				if (e.Item.Cells[4].Text == "&nbsp;") return;	// a task with no due date
				// Unparsable dates are left as they are, which also keeps the Convert.ToDateTime
				// calls below from throwing.
				if (!DateTime.TryParse(e.Item.Cells[4].Text, out due)) return;
				int remain;
				// remain is whole days until due, truncated toward zero. A date due up to a day
				// ago gives 0 and turns red, as does anything older. A date within the next 7
				// days, including later today, turns orange, and later dates stay plain.
				remain = due.Subtract(nearing).Days;

                //Check for overdue status of deployment date
				if (remain == 0 && due <= nearing)
				{
					e.Item.Cells[4].Text = "<font face=arial color=red>" + e.Item.Cells[4].Text + "</font>";
				}
				else if (Convert.ToDateTime(e.Item.Cells[4].Text) < today)
				{
					e.Item.Cells[4].Text = "<font face=arial color=red>" + e.Item.Cells[4].Text + "</font>";
				}
				else if (Convert.ToDateTime(e.Item.Cells[4].Text) > today && remain < 7)
				{
					e.Item.Cells[4].Text = "<font face=arial color=orange>" + e.Item.Cells[4].Text + "</font>";
				}

            }
        }

        /// <summary>
        /// Sorts by appending ORDER BY, the clicked column's sort expression and a direction to the
        /// saved query, then rebinds dg1. One direction is kept for all columns in
        /// ViewState["Sort"]. On the first click no value is saved, so ToString throws and the
        /// catch picks ASC. After that each click flips it: ASC, DESC, ASC.
        /// </summary>
        public void dg_SortClick(Object sender, DataGridSortCommandEventArgs e)
        {
            string strSQL;

            clsDatabaseStuff dbs = new clsDatabaseStuff();

            MySqlDataReader dr;




            //Add a Sort Expression
            try
            {
                if (this.ViewState["Sort"].ToString() == "DESC")
                {
                    strSQL = this.ViewState["SQL"] + " ORDER BY " + e.SortExpression + " ASC";

                    this.ViewState["Sort"] = "ASC";
                }
                else
                {
                    strSQL = this.ViewState["SQL"] + " ORDER BY " + e.SortExpression + " DESC";

                    this.ViewState["Sort"] = "DESC";
                }
            }
            catch (Exception)
            {
                strSQL = this.ViewState["SQL"] + " ORDER BY " + e.SortExpression + " ASC";

                this.ViewState["Sort"] = "ASC";
            }

            //Bind the results
            dr = dbs.FillDataReader(strSQL);
            dg1.DataSource = dr;
            dg1.DataBind();
			
			dr.Close();

        }

        

        /// <summary>
        /// Maps a status to an image path: only Complete gets the checked image, and Open or any
        /// other value, including a null string, gets the unchecked one.
        /// </summary>
        public string ShowStatus(object status)
        {
            switch ((string)status)
            {
                case "Open":
                    return "graphics/unchecked1.gif";

                case "Complete":
                    return "graphics/checked1.gif";

                default:
                    return "graphics/unchecked1.gif";
            }

        }

		
		DataSet ds = new DataSet();
		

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

		/// <summary>
		/// Runs on a post after Page_Load has already bound dg1, so this second binding replaces
		/// the grid content for this response.
		/// </summary>
		private void lstOwner_SelectedIndexChanged(object sender, System.EventArgs e)
		{

            string strSQL;
            //Populate the assigned datagrid
            //Initialize a db connection
            clsDatabaseStuff dbs = new clsDatabaseStuff();

			MySqlDataReader dr;
			
			string whereClause = "";
			
			
            if (lstOwner.SelectedItem.Text == "All")
            {
                // like '%' matches every non-null assignedto, so All differs from no filter only
                // by dropping rows whose owner is null.
                whereClause = " AND assignedto like '%'";

            }
            else if (lstOwner.SelectedItem.Text == "Unassigned")
            {
                // Unassigned matches only an empty assignedto, not a null one.
                whereClause = " AND assignedto = ''";
            }
            else
            {
                whereClause = " AND assignedto = '" + MySqlHelper.EscapeString(lstOwner.SelectedItem.Text) + "'";
            }
			
			strSQL = "select projectname,pm_project.projectid,requestid as taskid,subject ,deploymentdate ,assignedto ,workflow_request.priority,workflow_request.requestor,requesttype,requestdate,workflow_request.status from workflow_request,pm_project where (workflow_request.status <> 100 AND workflow_request.Status <> 'Complete')   AND workflow_request.projectid = pm_project.projectid " +  whereClause ;

            ViewState["SQL"] = strSQL;

            dr = dbs.FillDataReader(strSQL);


            //Bind 
            dg1.DataSource = dr;
            dg1.DataBind();
			
			dr.Close();
		}
	}
}
