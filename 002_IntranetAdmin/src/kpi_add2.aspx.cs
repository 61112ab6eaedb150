    /*
     * Collects a new KPI's name, group, target with its operator, upper limit, current value and
     * three from/to zones, then previews or saves it. On the first load, fields are refilled from
     * session keys that the next-button handlers write before redirecting to kpi_addRT.aspx, so a
     * later load of the page can restore them. A request carrying cmd=Preview replaces the user's
     * row in data_tmp_kpi and hands kpi_preview.aspx to the page script. Saving deletes that
     * temporary row and inserts into data_kpi. When rt is present, the insert also uses the
     * connection details that kpi_addRT.aspx leaves in session.
     */
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Data.OleDb;
    using System.Web;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;

    namespace IntranetAdmin 
    {
    /// <summary>
    /// Summary description for Kpi_Add2.
    /// </summary>
    public class kpi_add2 : System.Web.UI.Page
    {
        protected System.Web.UI.WebControls.TextBox txtGroup;
        protected System.Web.UI.WebControls.DropDownList lstTargetGoal;
        protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.WebControls.Label Label2;
        protected System.Web.UI.WebControls.Button cmdSave;
        protected System.Web.UI.WebControls.Button cmdCancel;
        protected System.Web.UI.WebControls.Literal litJS;
        protected System.Web.UI.WebControls.Literal litJS2;
        protected System.Web.UI.WebControls.TextBox txtName;
        protected System.Web.UI.WebControls.TextBox txtTargetGoal;
        protected System.Web.UI.WebControls.TextBox txtCurrentValue;
        protected System.Web.UI.WebControls.TextBox txtUpperLimit;
        protected System.Web.UI.WebControls.TextBox txtZone1From;
        protected System.Web.UI.WebControls.TextBox txtZone1To;
        protected System.Web.UI.WebControls.TextBox txtZone2From;
        protected System.Web.UI.WebControls.TextBox txtZone2To;
        protected System.Web.UI.WebControls.TextBox txtZone3From;
        protected System.Web.UI.WebControls.TextBox txtZone3To;
        protected System.Web.UI.WebControls.Label m;
        protected System.Web.UI.WebControls.Literal litJSSetType;
        protected System.Web.UI.WebControls.Button cmdNext;
        protected System.Web.UI.WebControls.LinkButton lnkNext;

        /// <summary>
        /// Prepares text to sit between single quotes in the SQL built here. Each backslash is
        /// doubled and each quote is doubled, so it's a\b becomes it''s a\\b. A null value gives an
        /// empty string.
        /// </summary>
        private static string SqlText(string value)
        {
            if (value == null) return "";
            return value.Replace(@"\", @"\\").Replace("'", "''");
        }

        /// <summary>
        /// Uses double.TryParse, which leaves 0 when parsing fails. So "12.5" gives 12.5, while
        /// "abc", an empty string or null all give 0. Blank or missing fields therefore become 0
        /// without a separate check.
        /// </summary>
        private static double SqlNumber(string value)
        {
            double number = 0;
            double.TryParse(value, out number);
            return number;
        }

        private void Page_Load(object sender, System.EventArgs e)
        {
            string strSQL = "";
            clsDatabaseStuff oDB = new clsDatabaseStuff();

            // Only on the first request; on postbacks the controls keep their posted values
            // instead of the session copies.
            if (! IsPostBack)
            {
                //autofill
                if (Session["name"] != null) if (Session["name"].ToString() != "") txtName.Text = Session["name"].ToString();
                if (Session["grp"] != null) if (Session["grp"].ToString() != "") txtGroup.Text = Session["grp"].ToString();
                // The stored operator must match the value of an lstTargetGoal item, since
                // FindByValue returns null when nothing matches.
                if (Session["targetop"] != null) if (Session["targetop"].ToString() != "") lstTargetGoal.Items.FindByValue(Session["targetop"].ToString()).Selected = true;
                if (Session["target"] != null) if (Session["target"].ToString() != "") txtTargetGoal.Text = Session["target"].ToString();
                // The else binds to the inner if. So the default 100 is applied only when the key
                // exists but is empty; a missing key leaves the value from the markup. Lines below
                // follow the same rule with a default of 0.
                if (Session["uplimit"] != null) if (Session["uplimit"].ToString() != "") txtUpperLimit.Text = Session["uplimit"].ToString(); else txtUpperLimit.Text = "100";
                if (Session["z1from"] != null) if (Session["z1from"].ToString() != "") txtZone1From.Text = Session["z1from"].ToString(); else txtZone1From.Text = "0";
                if (Session["z1to"] != null) if (Session["z1to"].ToString() != "") txtZone1To.Text = Session["z1to"].ToString(); else  txtZone1To.Text = "0";
                if (Session["z2from"] != null) if (Session["z2from"].ToString() != "") txtZone2From.Text = Session["z2from"].ToString(); else txtZone2From.Text = "0";
                if (Session["z2to"] != null) if (Session["z2to"].ToString() != "") txtZone2To.Text = Session["z2to"].ToString(); else txtZone2To.Text = "0";
                if (Session["z3from"] != null) if (Session["z3from"].ToString() != "") txtZone3From.Text = Session["z3from"].ToString(); else txtZone3From.Text = "0";
                if (Session["z3to"] != null) if (Session["z3to"].ToString() != "") txtZone3To.Text = Session["z3to"].ToString(); else txtZone3To.Text = "0";
                // A non-empty rt marks a value taken from a database source; the textbox gets the
                // marker text that Preview and Save test for.
                if (Request["rt"] != null) if (Request["rt"].ToString() != "") txtCurrentValue.Text = "DBValue Selected";

            }

            //previwe KPI
            if (Request["cmd"] == "Preview")
            {
                string nm = Request["txtName"];
                string grp = Request["txtGroup"];
                string targtgoalop = Request["lstTargetGoal"];
                double uplimit = 0;
                // An empty field keeps 0. A field absent from the request is null, which is not
                // equal to "", and SqlNumber turns it into 0 as well.
                if (Request["txtUpperLimit"] != "") uplimit = SqlNumber(Request["txtUpperLimit"]);
                string targetgoalop = Request["lstTargetGoal"];
                string targt = Request["txtTargetGoal"];
                string curval = "0";
                // The else below pairs with the inner if. An empty current value keeps "0", and
                // any text other than the marker is used as typed.
                if (Request["txtCurrentValue"] != "") 
                    if (Request["txtCurrentValue"] == "DBValue Selected")
                {
                    OleDbConnection myConn = new OleDbConnection();
                    OleDbCommand myCmd = new OleDbCommand();
                    // The stored connection string keeps ~ in place of backslashes, and they are
                    // restored before use.
                    string strConn = Session["ConnString"].ToString().Replace("~", @"\");
                    myConn.ConnectionString = strConn;
                    try
                    {
                        myConn.Open();
                        myCmd.Connection = myConn;
                        // Convert.ToInt32 turns a null id into 0 and throws on non-numeric text;
                        // the exception is caught below.
                        string str = "select kpivalue from data_kpi where kpiid= " + Convert.ToInt32(Request["id"]);
                        myCmd.CommandText = str;
                        // CloseConnection closes myConn along with the reader. If no row exists,
                        // Read returns false, reading the field throws, and the catch sets the
                        // value to 0.
                        OleDbDataReader myReader = myCmd.ExecuteReader(CommandBehavior.CloseConnection);
                        myReader.Read();
                        curval = myReader["KPIValue"].ToString();
                        myReader.Close();
                        myConn.Close();
                    }
                    catch (Exception)
                    {
                        curval = "0";
                    }

                }
                else
                {
                    curval = Request["txtCurrentValue"];
                }
                double z1frm = 0;
                if (Request["txtZone1From"] != "") z1frm = SqlNumber(Request["txtZone1From"]);
                double z1to = 0;
                if (Request["txtZone1To"] != "") z1to = SqlNumber(Request["txtZone1To"]);
                double z2frm = 0;
                if (Request["txtZone2From"] != "") z2frm = SqlNumber(Request["txtZone2From"]);
                double z2to = 0;
                if (Request["txtZone2To"] != "") z2to = SqlNumber(Request["txtZone2To"]);
                double z3frm = 0;
                if (Request["txtZone3From"] != "") z3frm = SqlNumber(Request["txtZone3From"]);
                double z3to = 0;
                if (Request["txtZone3To"] != "") z3to = SqlNumber(Request["txtZone3To"]);

                // The user's previous preview row is removed first, so repeated previews replace
                // it rather than add rows.
                strSQL = "delete from data_tmp_kpi where UserID = '" + SqlText(Request["userid"]) + "'";
                oDB.ExecuteSQL(strSQL);
                // The doubles go into the SQL through their default ToString. curval may be text
                // read from the database, so it passes through SqlNumber, and non-numeric text
                // becomes 0.
                strSQL = "insert into data_tmp_kpi(userid,kpiname,kpigroup,upperlimit,targetgoal,targetgoaloperator,currentval,normalzonestart,normalzoneend,warningzonestart,warningzoneend,dangerzonestart,dangerzoneend) values('" + SqlText(Request["UserID"]) + "','" + SqlText(nm) + "','" + SqlText(grp) + "'," + uplimit + ",'" + SqlText(targt) + "','" + SqlText(targtgoalop) + "'," + SqlNumber(curval) + "," + z1frm + "," + z1to + "," + z2frm + "," + z2to + "," + z3frm + "," + z3to + ")";
                oDB.ExecuteSQL(strSQL);

                // litJS names a client function to call; litJS2 holds the address given to the
                // page script, which is a blank page outside Preview.
                litJS.Text = "setPreview2()";
                litJS2.Text = "kpi_preview.aspx?userid=" + HttpUtility.UrlEncode(Request["userid"]);
            }
            else
                litJS2.Text = "/Intranet/blank.html";


        }

        /// <summary>
        /// Builds the final row from the posted fields, clears the user's preview row and inserts
        /// into data_kpi. On success it returns to kpi.aspx with fn=added; on failure it writes an
        /// alert and stays on the page.
        /// </summary>
        private void cmdSave_Click(object sender, System.EventArgs e)

        {
            string strSQL = "";
            clsDatabaseStuff oDB = new clsDatabaseStuff();

            //get todays date
            string dt = System.DateTime.Now.ToString();
            // Date_Stored is year-month-day without zero padding, so day 2 of month 3 gives
            // year-3-2.
            DateTime dttm = DateTime.Parse(dt);
            string yr = dttm.Year.ToString();
            string mth = dttm.Month.ToString();
            string day = dttm.Day.ToString();
            string Date_Stored = yr + "-" + mth + "-" + day; //time does not have to be stored in this case

            string addqt = "" + '"';
            string rt = ""; if (Request["rt"] != null) rt = Request["rt"]; 



            string nm = Request["txtName"];
            string grp = Request["txtGroup"];
            string targtgoalop = Request["lstTargetGoal"];
            double uplimit = 0;
            if (Request["txtUpperLimit"] != "") uplimit = SqlNumber(Request["txtUpperLimit"]);
            string targetgoalop = Request["lstTargetGoal"];
            string targt = Request["txtTargetGoal"];
            double curval = 0;
            // The marker text and an empty field both leave curval at 0. ToString requires the
            // field to be present in the post.
            if (Request["txtCurrentValue"].ToString() != "" && Request["txtCurrentValue"].ToString() != "DBValue Selected")
            {
                curval = SqlNumber(Request["txtCurrentValue"]);
            }

            double z1frm = 0;
            if (Request["txtZone1From"] != "") z1frm = SqlNumber(Request["txtZone1From"]);
            double z1to = 0;
            if (Request["txtZone1To"] != "") z1to = SqlNumber(Request["txtZone1To"]);
            double z2frm = 0;
            if (Request["txtZone2From"] != "") z2frm = SqlNumber(Request["txtZone2From"]);
            double z2to = 0;
            if (Request["txtZone2To"] != "") z2to = SqlNumber(Request["txtZone2To"]);
            double z3frm = 0;
            if (Request["txtZone3From"] != "") z3frm = SqlNumber(Request["txtZone3From"]);
            double z3to = 0;
            if (Request["txtZone3To"] != "") z3to = SqlNumber(Request["txtZone3To"]);

            // This runs before the insert, so the preview row is gone even if the insert below
            // fails.
            strSQL = "delete from data_tmp_kpi where UserID = '" + SqlText(Request["userid"]) + "'";
            oDB.ExecuteSQL(strSQL);

            // With rt set, currentval receives the text of a select on data_kpi by id instead of a
            // number. The connection details come from the session keys connstring, svrname,
            // dbname, uid, pwd and dbtype, which kpi_addRT.aspx fills, and backslashes are stored
            // as ~. Each of those keys must exist, or ToString throws.
            if (rt != "")
            {
                string str = "select kpivalue from data_kpi where kpiid= " + Request["id"];

                strSQL = "INSERT INTO data_kpi(KPIName,KPIGroup,UpperLimit,TargetGoal,targetgoaloperator,currentval,normalzonestart,normalzoneend,warningzonestart,warningzoneend,dangerzonestart,dangerzoneend,lastupdated,active, ConnString,ServerName,DBName,UserID,Password,DBType) VALUES('" + SqlText(nm) + "','" + SqlText(grp) + "'," + uplimit + ",'" + SqlText(targt) + "','" + SqlText(targetgoalop) + "','" + SqlText(str) + "'," + z1frm + "," + z1to + "," + z2frm + "," + z2to + "," + z3frm + "," + z3to + ",'" + Date_Stored + "','Y','" + SqlText(Session["connstring"].ToString().Replace(@"\", "~")) + "','" + SqlText(Session["svrname"].ToString()) + "','" + SqlText(Session["dbname"].ToString().Replace(@"\", "~")) + "','" + SqlText(Session["uid"].ToString()) + "','" + SqlText(Session["pwd"].ToString()) + "','" + SqlText(Session["dbtype"].ToString()) + "')";
            }
            else
                strSQL = "insert into data_kpi(kpiname,kpigroup,upperlimit,targetgoal,targetgoaloperator,currentval,normalzonestart,normalzoneend,warningzonestart,warningzoneend,dangerzonestart,dangerzoneend,lastupdated,active) values('" + SqlText(nm) + "','" + SqlText(grp) + "'," + uplimit + ",'" + SqlText(targt) + "','" + SqlText(targtgoalop) + "'," + curval + "," + z1frm + "," + z1to + "," + z2frm + "," + z2to + "," + z3frm + "," + z3to + ",'" + Date_Stored + "','Y')";
            // Only the final insert is guarded. The exception message is not shown, a generic
            // alert is written, and the return skips the redirect.
            try
            {
                oDB.ExecuteSQL(strSQL);
            }
            catch (Exception ex)
            {
                string err = ex.Message;
                string errid = "";
                Response.Write("<script>alert('Error: the KPI could not be added.')</script>");
                return;
            }


            // Passes key, vw and userid back to the list, with fn=added to report the result.
            Response.Redirect("kpi.aspx?key=" + Request["key"] + "&vw=" + Request["vw"] + "&userid=" + Request["userid"] + "&fn=added");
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
            this.cmdNext.Click += new System.EventHandler(this.cmdNext_Click);
            this.lnkNext.Click += new System.EventHandler(this.lnkNext_Click);
            this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
            this.cmdSave.Click += new System.EventHandler(this.cmdSave_Click);
            this.Load += new System.EventHandler(this.Page_Load);

        }
        #endregion

        private void cmdCancel_Click(object sender, System.EventArgs e)
        {
            // Writes nothing, so a preview row for this user remains until the next preview or
            // save.
            Response.Redirect("kpi.aspx?key=" + Request["key"]+ "&userid=" + Request["userid"] + "&vw=" + Request["vw"]);
        }

        /// <summary>
        /// Stores every field under the session keys that Page_Load reads back, then moves to
        /// kpi_addRT.aspx with key, userid and vw.
        /// </summary>
        private void cmdNext_Click(object sender, System.EventArgs e)
        {
            Session["name"] = txtName.Text;
            Session["grp"] = txtGroup.Text;
            // A DropDownList that has items always reports a SelectedItem, so this is null only
            // when the list is empty.
            Session["targetop"] = lstTargetGoal.SelectedItem.Value;
            Session["target"] = txtTargetGoal.Text;
            Session["curval"] = txtCurrentValue.Text;
            Session["uplimit"] = txtUpperLimit.Text;
            Session["z1from"] = txtZone1From.Text;
            Session["z1to"] = txtZone1To.Text;
            Session["z2from"] = txtZone2From.Text;
            Session["z2to"] = txtZone2To.Text;
            Session["z3from"] = txtZone3From.Text;
            Session["z3to"] = txtZone3To.Text;

            Response.Redirect("kpi_addRT.aspx?key=" + Request["key"] + "&userid=" + Request["userid"] + "&vw=" + Request["vw"]);

        }

        /// <summary>
        /// Same steps as cmdNext_Click for the link form of the button; both must keep writing the
        /// same keys that Page_Load reads.
        /// </summary>
        private void lnkNext_Click(object sender, System.EventArgs e)
        {
            Session["name"] = txtName.Text;
            Session["grp"] = txtGroup.Text;
            Session["targetop"] = lstTargetGoal.SelectedItem.Value;
            Session["target"] = txtTargetGoal.Text;
            Session["curval"] = txtCurrentValue.Text;
            Session["uplimit"] = txtUpperLimit.Text;
            Session["z1from"] = txtZone1From.Text;
            Session["z1to"] = txtZone1To.Text;
            Session["z2from"] = txtZone2From.Text;
            Session["z2to"] = txtZone2To.Text;
            Session["z3from"] = txtZone3From.Text;
            Session["z3to"] = txtZone3To.Text;

            Response.Redirect("kpi_addRT.aspx?key=" + Request["key"] + "&userid=" + Request["userid"] + "&vw=" + Request["vw"]);

        }
    }
}
