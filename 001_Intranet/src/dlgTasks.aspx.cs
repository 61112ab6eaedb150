/*
 * Code-behind for a pop-up dialog that adds or edits a single row in user_tasks, choosing the mode
 * from the "fn" request value. On first load it fills the year list and, when editing, reads the
 * task for the given id and UserID into the controls. On save it builds a due-date string from the
 * three date lists, runs an update or an insert, and writes scripts that close the opener's
 * dialog, reload its task frame and close this window. Three helpers format values for the SQL
 * text and the script.
 */
namespace Intranet
{
    using System;
    using System.Web;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using ChartDirector;
    using MySql.Data.MySqlClient;

    public partial class dlgTasks : System.Web.UI.Page
    {
        protected System.Web.UI.WebControls.TextBox txtTask;
        protected System.Web.UI.WebControls.Button cmdSave;
        protected System.Web.UI.WebControls.DropDownList lstPriority;
        protected System.Web.UI.HtmlControls.HtmlGenericControl headertext;
        protected System.Web.UI.WebControls.DropDownList lstMonth;
        protected System.Web.UI.WebControls.DropDownList lstDay;
        protected System.Web.UI.WebControls.DropDownList lstYear;
        protected System.Web.UI.WebControls.DropDownList lstStatus;

        /// <summary>
        /// Wired to Load in InitializeComponent; the work only runs on the first request, so
        /// posted-back selections are kept.
        /// </summary>
        void Page_Load(object sender, System.EventArgs e)
        {
            if (!IsPostBack)
            {
                DateTime yr = System.DateTime.Now;

                // Year Y gives the order Y+1, Y, Y-1, Y-2.
                lstYear.Items.Add(Convert.ToString(yr.Year + 1));
                for (int i = 0; i <= 2; i++)
                {
                    lstYear.Items.Add(Convert.ToString(yr.Year - i));
                }

            }

            // Runs after the year list is filled, so the edit step can look up and select the
            // stored year.
            if (!IsPostBack)
            {
                if (Request["fn"] == "edit")
                {
                    string sqlStmt;
                    string quote = '"'.ToString();

                    clsDatabaseStuff oDS = new clsDatabaseStuff();
                    sqlStmt = "select Month(DueDate) As Month, Day(DueDate) As Day,       " +
                              "Year(DueDate) As Year," +
                              "Taskid,TaskDesc,TaskStatus,Priority from user_tasks where taskid = " + SqlNumber(Request["id"]) + " and UserID = @UserID";

                    MySqlDataReader dr = oDS.FillDataReader(sqlStmt, new MySqlParameter("@UserID", Request["UserID"]));
                    if (dr.Read())
                    {
                        txtTask.Text = dr["TaskDesc"].ToString();
                        // Month is matched by item value, day and year by text; each stored value
                        // is expected to be in its list.
                        lstMonth.Items.FindByValue(dr["Month"].ToString()).Selected = true;
                        lstDay.Items.FindByText(dr["Day"].ToString()).Selected = true;
                        // A year older than the three listed ones is appended so older tasks can
                        // still show their due year.
                        if (lstYear.Items.FindByText(dr["Year"].ToString()) == null)
                            lstYear.Items.Add(dr["Year"].ToString());
                        lstYear.Items.FindByText(dr["Year"].ToString()).Selected = true;
                        lstPriority.Items.FindByText(dr["Priority"].ToString()).Selected = true;
                        lstStatus.Items.FindByText(dr["TaskStatus"].ToString()).Selected = true;
                    }
                    dr.Close();
                    headertext.InnerHtml = "Edit Task";
                }
                else
                {
                    headertext.InnerHtml = "Add Task";
                }
            }
        }
        #region Web Form Designer generated code
        /// <summary>
        /// Attaches the Click and Load handlers before the base class raises Init.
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
            this.cmdSave.Click += new System.EventHandler(this.cmdSave_Click);
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion

        private void cmdSave_Click(object sender, System.EventArgs e)
        {
            string sqlStmt;
            string quote = '"'.ToString();
            clsDatabaseStuff oDS = new clsDatabaseStuff();


            string YY = lstYear.SelectedItem.Text;
            string MM = lstMonth.SelectedItem.Value;
            string DD = lstDay.SelectedItem.Text;
            // Year text Y, month value 3 and day 7 give "Y-3-7".
            string DueDate = YY + "-" + MM + "-" + DD;




            if (Request["fn"] == "edit")
            {

                // Response.Write only adds to the response, so this script runs in the browser
                // after the update below has run on the server.
                Response.Write("<script>opener.top.parent.fr_main.closeDialog()</script>");

                // Text and the id pass through the helpers below, while UserID goes in as the
                // @UserID parameter, so only that user's row is changed.
                sqlStmt = "update user_tasks set TaskDesc='" + SqlText(txtTask.Text) + "',DueDate='" + DueDate + "',TaskStatus='" + lstStatus.SelectedItem.Text + "', Priority='" + lstPriority.SelectedItem.Text + "' where TaskID = " + SqlNumber(Request["ID"]) + " and UserID = @UserID";
                oDS.ExecuteSQL(sqlStmt, new MySqlParameter("@UserID", Request["UserID"]));
                // The user id is URL-encoded for the query string, then escaped to sit inside the
                // single-quoted script string.
                Response.Write("<script>opener.document.frames['fr_modTasks'].location.href='modTasks.aspx?userid=" + ScriptQueryValue(Request["UserID"]) + "'</script>");
                Response.Write("<script>window.close()</script>");

            }
            else
            {


                Response.Write("<script>opener.top.parent.fr_main.closeDialog()</script>");


                // Here UserID is put into the statement as quoted text, not as a parameter.
                sqlStmt = "insert into user_tasks(UserID,TaskDesc,TaskStatus,DueDate,Priority)" +
                    "values('" + SqlText(Request["UserID"]) + "','" + SqlText(txtTask.Text) + "'," +
                    "'" + lstStatus.SelectedItem.Text + "','" + DueDate + "'," +
                    "'" + lstPriority.SelectedItem.Text + "')";

                oDS.ExecuteSQL(sqlStmt);

                Response.Write("<script>opener.document.frames['fr_modTasks'].location.href='modTasks.aspx?userid=" + ScriptQueryValue(Request["UserID"]) + "'</script>");
                Response.Write("<script>window.close()</script>");
            }

        }

        private static string SqlText(string value)
        {
            if (value == null)
                return null;
            // Doubles each backslash and single quote, so O'Brien becomes O''Brien and a\b becomes
            // a\\b; null stays null and adds nothing when concatenated.
            return value.Replace("\\", "\\\\").Replace("'", "''");
        }

        private static string SqlNumber(string value)
        {
            long number;
            // "12" comes back as "12"; null or "abc" becomes NULL, and "taskid = NULL" matches no
            // row.
            if (long.TryParse(value, out number))
                return number.ToString();
            return "NULL";
        }

        private static string ScriptQueryValue(string value)
        {
            return HttpUtility.JavaScriptStringEncode(HttpUtility.UrlEncode(value));
        }
    }
}
