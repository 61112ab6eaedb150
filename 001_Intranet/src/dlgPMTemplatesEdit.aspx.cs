/*
 * Edits an existing project type identified by the id query value. On first load it fills the name
 * box and renders one input row per stored task into litTasks, naming them txt1..txtN and putting
 * N in hdnCount; when there are no tasks, one empty row is shown. Saving renames the type, takes a
 * snapshot of the current task descriptions, deletes all of the type's tasks and reinserts each
 * non-blank posted field. If an insert fails, RestoreTasks puts the snapshot back and the error is
 * rethrown; on success the user is redirected to the dlgPTemplates list.
 */
namespace Intranet
{
    using System;
    using System.Collections.Generic;
    using System.Web;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using ChartDirector;
    using MySql.Data.MySqlClient;

    public partial class dlgPMTemplatesEdit : System.Web.UI.Page

    {
        protected System.Web.UI.WebControls.TextBox txtRequestType;
        protected System.Web.UI.WebControls.Button cmdCancel;
        protected System.Web.UI.WebControls.Button cmdSave;
        protected System.Web.UI.WebControls.Literal litTasks;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hdnCount;

        void Page_Load(object sender, System.EventArgs e)
        {
            // Only the first request fills the form, so values posted back are not overwritten by
            // the stored ones.
            if (!IsPostBack)
            {
                string sqlStmt = "";
                clsDatabaseStuff oDS = new clsDatabaseStuff();

                // SqlNumber turns a missing or non-numeric id into NULL, and id = NULL matches no
                // row.
                sqlStmt = "select requesttype from workflow_requesttype where id = " + SqlNumber(Request["id"]);
                MySqlDataReader dr = oDS.FillDataReader(sqlStmt);
                dr.Read();
                txtRequestType.Text = dr["requesttype"].ToString();
                dr.Close();

                sqlStmt = "select taskdesc from pm_projecttasks where projectid = " + SqlNumber(Request["id"]);
                dr = oDS.FillDataReader(sqlStmt);
                // i counts the rendered rows and becomes the txt suffix, so the first task is
                // txt1.
                int i = 0;
                litTasks.Text = "";
                while (dr.Read())
                {
                    i = i + 1;
                    // The input's name txtN is what cmdSave_Click reads back; the Clear button
                    // calls the client function removeRow2.
                    litTasks.Text = litTasks.Text + "<tr><td>Task:</td><td><input value='" + dr["taskdesc"].ToString()  + "' id='txt" + i + "' name='txt" + i + "' style='WIDTH:358px'>&nbsp;<input type='submit' class='Button1' style='WIDTH:50px' value='Clear' onclick='removeRow2(this)'></td></tr>";
                    // Updated on every pass so it ends equal to the number of rows written; for
                    // example, three tasks leave "3".
                    hdnCount.Value = Convert.ToString(i);
                }

                // With no stored tasks, one empty row txt1 is offered and the count is set to 1,
                // so the save loop still checks one field.
                if (i == 0)
                {
                    litTasks.Text = litTasks.Text + "<tr><td>Task:</td><td><input id='txt1' name='txt1' style='WIDTH:358px'>&nbsp;<input type='submit' class='Button1' style='WIDTH:50px' value='Clear' onclick='removeRow2(this)'></td></tr>";
                    hdnCount.Value = "1";

                }

                dr.Close();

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
            this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
            this.cmdSave.Click += new System.EventHandler(this.cmdSave_Click);
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion

        private void cmdCancel_Click(object sender, System.EventArgs e)
        {
            Response.Write("<script>window.close();</script>");
        }

        private void cmdSave_Click(object sender, System.EventArgs e)
        {
            string sqlStmt = "";
            clsDatabaseStuff oDS = new clsDatabaseStuff();
            
            // The count of txt fields as left by the client; see Page_Load.
            int numControls = Convert.ToInt16(hdnCount.Value);
            
            // The rename runs before any task work and is not reverted if a task insert later
            // fails.
            sqlStmt = "update workflow_requesttype set requesttype = '" + txtRequestType.Text.Replace("'", "") + "' where id = " + SqlNumber(Request["id"]);
            oDS.ExecuteSQL(sqlStmt);

            // A copy of the existing task texts, taken before the delete so RestoreTasks can put
            // them back.
            List<string> oldTasks = new List<string>();
            MySqlDataReader dr = oDS.FillDataReader("select taskdesc from pm_projecttasks where projectid = " + SqlNumber(Request["id"]));
            while (dr.Read())
                oldTasks.Add(dr["taskdesc"].ToString());
            dr.Close();

            // Tasks are replaced wholesale rather than compared: everything is deleted, then the
            // posted fields are inserted in field order.
            sqlStmt = "delete from pm_projecttasks where projectid = " + SqlNumber(Request["id"]);
            oDS.ExecuteSQL(sqlStmt);

            for (int i = 1; i <= numControls; i++)
            {
                if (Request["txt" + i] != null)
                {
                    if (Request["txt" + i].Trim() != "")
                    {
                        // The id goes through SqlText for a quoted literal, while the task text
                        // has its single quotes stripped, the same way the Add page does it.
                        sqlStmt = "insert into pm_projecttasks(ProjectID,TaskDesc)  values('" + SqlText(Request["id"]) + "','" + Request["txt" + i].Replace("'", "") + "')";
                        try
                        {
                            oDS.ExecuteSQL(sqlStmt);
                        }
                        catch (Exception)
                        {
                            // Rollback is done by hand: the partly rebuilt list is replaced by the
                            // snapshot, then throw rethrows the original exception with its stack
                            // trace.
                            RestoreTasks(oDS, oldTasks);
                            throw;
                        }
                    }
                }
            }

            
            // Request lookups ignore key case, so UserID reads the same value the other pages pass
            // as userid.
            Response.Redirect("dlgPTemplates.aspx?userid=" + Request["UserID"]);
        }

        /// <summary>
        /// Deletes whatever tasks the type has now and inserts each saved description through
        /// parameters, so each text is written back exactly as it was read.
        /// </summary>
        private void RestoreTasks(clsDatabaseStuff oDS, List<string> tasks)
        {
            oDS.ExecuteSQL("delete from pm_projecttasks where projectid = " + SqlNumber(Request["id"]));
            foreach (string task in tasks)
                oDS.ExecuteSQL("insert into pm_projecttasks(ProjectID,TaskDesc)  values(@ProjectID,@TaskDesc)", new MySqlParameter("@ProjectID", Request["id"]), new MySqlParameter("@TaskDesc", task));
        }

        /// <summary>
        /// Escapes text for a MySQL single-quoted literal by doubling backslashes, then single
        /// quotes; for example, a\'b becomes a\\''b. Null input returns null, which concatenates as
        /// an empty string.
        /// </summary>
        private static string SqlText(string value)
        {
            if (value == null)
                return null;
            return value.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// Returns the parsed long as text, or the literal NULL for null, empty or non-numeric
        /// input. For example, " 42 " becomes "42" and "7x" becomes "NULL".
        /// </summary>
        private static string SqlNumber(string value)
        {
            long number;
            if (long.TryParse(value, out number))
                return number.ToString();
            return "NULL";
        }
    }
}
