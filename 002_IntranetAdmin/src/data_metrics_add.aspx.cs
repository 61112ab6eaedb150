/*
 * First step of adding a metric: it collects a description, a group and a metric type, and
 * restores them from Session on the first load. Either Next control stores those three values in
 * Session and redirects to metrics_addRT.aspx. Save writes a row to data_metrics through
 * clsDatabaseStuff.ExecuteSQL. When the request carries a non-empty rt value, the row also gets
 * the connection details that the database step (metrics_addRT) puts in Session. Save and Cancel
 * both blank the same nine Session keys before returning to metrics.aspx, so the next add starts
 * empty.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace IntranetAdmin
{
    public class data_metrics_add : System.Web.UI.Page
    {
        protected System.Web.UI.WebControls.TextBox txtDesc;
        protected System.Web.UI.WebControls.TextBox txtGroup;
        protected System.Web.UI.WebControls.DropDownList lstMetricType;
        protected System.Web.UI.WebControls.TextBox txtMetricValue;
        protected System.Web.UI.WebControls.Button cmdSave;
        protected System.Web.UI.WebControls.Button cmdCancel;
        protected System.Web.UI.WebControls.Button cmdNext;
        protected System.Web.UI.WebControls.LinkButton lnkNext;

        private void Page_Load(object sender, System.EventArgs e)
        {
            // Prefilling runs only on the first GET, so on postbacks the user's edits in the
            // controls are kept rather than overwritten by Session.
            if (!IsPostBack) {
                if (Session["name"] != null && Session["name"].ToString() != "")
                    txtDesc.Text = Session["name"].ToString();
                if (Session["grp"] != null && Session["grp"].ToString() != "")
                    txtGroup.Text = Session["grp"].ToString();
                if (Session["type"] != null && Session["type"].ToString() != "")
                    lstMetricType.Items.FindByText(Session["type"].ToString()).Selected = true;
                if (Request["rt"] != null && Request["rt"].ToString() != "")
                    txtMetricValue.Text = "DBValue Selected";
            }
        }

        #region Web Form Designer generated code
        /// <summary>
        /// InitializeComponent runs before base.OnInit, so the Load and Click handlers are attached
        /// before ASP.NET raises those events.
        /// </summary>
        override protected void OnInit(System.EventArgs e)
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
            this.cmdNext.Click += new System.EventHandler(this.cmdNext_Click);
            this.lnkNext.Click += new System.EventHandler(this.lnkNext_Click);
            this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
            this.cmdSave.Click += new System.EventHandler(this.cmdSave_Click);
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion

        /// <summary>
        /// Makes text fit inside a single-quoted SQL literal: null becomes empty, and each
        /// backslash and single quote is doubled, e.g. a\b'c becomes a\\b''c.
        /// </summary>
        private static string SqlEscape(string value)
        {
            if (value == null)
                return "";
            return value.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// Blanks every wizard key so that a later add does not start from this abandoned one.
        /// </summary>
        private void cmdCancel_Click(object sender, System.EventArgs e)
        {
            Session["name"] = "";
            Session["grp"] = "";
            Session["type"] = "";
            Session["dbtype"] = "";
            Session["svrname"] = "";
            Session["dbname"] = "";
            Session["uid"] = "";
            Session["pwd"] = "";
            Session["connstring"] = "";
            Response.Redirect("metrics.aspx?userid=" + Request["UserID"]);
        }

        private void lnkNext_Click(object sender, System.EventArgs e)
        {
            // Stores the first-step values for the later steps; cmdNext_Click does the same thing.
            Session["name"] = txtDesc.Text;
            Session["grp"] = txtGroup.Text;
            Session["type"] = lstMetricType.SelectedItem.Text;
            Response.Redirect("metrics_addRT.aspx?userid=" + Request["UserID"]);
        }

        private void cmdSave_Click(object sender, System.EventArgs e)
        {
            string strSQL = "";
            clsDatabaseStuff objDB = new clsDatabaseStuff();
            string strFN = "";
            strFN = Request["rt"];
            if (strFN == null)
                strFN = "";
            // The rt branch fills the connection columns from Session. The other branch stores
            // only the typed value and leaves those columns out of the insert.
            if (strFN != "") {
                int intID;
                // If id is missing or not a number, TryParse leaves intID at 0, and the stored
                // query then reads metricid= 0.
                int.TryParse(Request["id"], out intID);
                // This query text is not run here; it is saved as the MetricValue string itself.
                string strSQL2 = "select metricvalue from data_metrics where metricid= " + intID;
                // Every Session key used here must be set, because ToString is called on each one.
                // Backslashes in connstring and dbname are turned into "~" before escaping, and
                // metrics_addRT turns "~" back into a backslash on load. The type is wrapped in
                // parentheses, e.g. Count is stored as (Count).
                strSQL = "INSERT INTO data_metrics(MetricDesc,MetricGroup,MetricType,MetricValue,Active,ConnString,ServerName,DBName,UserID,Password,DBType) VALUES('" + SqlEscape(txtDesc.Text) + "','" + SqlEscape(txtGroup.Text) + "','(" + SqlEscape(lstMetricType.SelectedItem.Text) + ")','" + SqlEscape(strSQL2) + "','Y','" + SqlEscape(Session["connstring"].ToString().Replace("\\", "~")) + "','" + SqlEscape(Session["svrname"].ToString()) + "','" + SqlEscape(Session["dbname"].ToString().Replace("\\", "~")) + "','" + SqlEscape(Session["uid"].ToString()) + "','" + SqlEscape(Session["pwd"].ToString()) + "','" + SqlEscape(Session["dbtype"].ToString()) + "')";
            } else {
                strSQL = "INSERT INTO data_metrics(MetricDesc,MetricGroup,MetricType,MetricValue,Active) VALUES('" + SqlEscape(txtDesc.Text) + "','" + SqlEscape(txtGroup.Text) + "','(" + SqlEscape(lstMetricType.SelectedItem.Text) + ")','" + SqlEscape(txtMetricValue.Text) + "','Y')";
            }
            try {
                // Any database error propagates, so the Session keys are cleared and the redirect
                // happens only after a successful insert.
                objDB.ExecuteSQL(strSQL);
            } catch (Exception) {
                throw;
            }

            Session["name"] = "";
            Session["grp"] = "";
            Session["type"] = "";
            Session["dbtype"] = "";
            Session["svrname"] = "";
            Session["dbname"] = "";
            Session["uid"] = "";
            Session["pwd"] = "";
            Session["connstring"] = "";
            // The fn=added flag goes to metrics.aspx along with the user id.
            Response.Redirect("metrics.aspx?fn=added&UserID=" + Request["UserID"]);
        }

        private void cmdNext_Click(object sender, System.EventArgs e)
        {
            Session["name"] = txtDesc.Text;
            Session["grp"] = txtGroup.Text;
            Session["type"] = lstMetricType.SelectedItem.Text;
            Response.Redirect("metrics_addRT.aspx?userid=" + Request["UserID"]);
        }
    }
}
