/*
 * Lists the records of a table named in the request so the user can pick one metric row, then
 * passes that row's first column to the next step. On the first request, Page_Load reads the
 * connection string, database type and metric name from session state. It selects three fixed
 * columns over OLE DB and writes an HTML table into the Favorites literal. Each row's radio button
 * copies its first column into the hdnRowID input. After a postback, cmdNext_Click reads that
 * input and redirects to the edit or add page, chosen by fn.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using MySql.Data.MySqlClient;
using System.Data.SqlClient;
using System.Data.OleDb;

namespace IntranetAdmin
{
    public class metrics_addDB3 : System.Web.UI.Page
    {
        protected System.Web.UI.WebControls.Button cmdCancel;
        protected System.Web.UI.WebControls.DataGrid dg;
        protected System.Web.UI.WebControls.Literal Favorites;
        protected System.Web.UI.WebControls.ImageButton cmdNext;
        protected System.Web.UI.WebControls.TextBox test1;
        protected System.Web.UI.WebControls.ImageButton cmdPrev;
        protected System.Web.UI.HtmlControls.HtmlInputText hdnRowID;
        protected System.Web.UI.WebControls.Label lblMetricName;

        private void Page_Load(object sender, System.EventArgs e)
        {
            // Only the first request runs the query; the image buttons post back and skip it.
            if (!IsPostBack) {
                // Session "name", "connstring" and "dbtype" must be set earlier, since ToString on
                // a missing session value throws.
                lblMetricName.Text = Session["name"].ToString();
                System.Data.OleDb.OleDbConnection mycnD2 = new System.Data.OleDb.OleDbConnection();
                System.Data.OleDb.OleDbCommand mycmdD2 = new System.Data.OleDb.OleDbCommand();
                DataTable dt;
                string strTableName;
                OleDbDataReader myReader;
                strTableName = Request["tableName"];
                if (strTableName == null)
                    strTableName = "";
                string strQuotedTable;
                // The identifier is quoted for the database's dialect, doubling any closing quote.
                // For example, a"b becomes "a""b" for Oracle, and my]tab becomes [my]]tab]
                // otherwise.
                if (Convert.ToString(Session["dbtype"]) == "Oracle")
                    strQuotedTable = "\"" + strTableName.Replace("\"", "\"\"") + "\"";
                else
                    strQuotedTable = "[" + strTableName.Replace("]", "]]") + "]";
                mycnD2.ConnectionString = Session["connstring"].ToString();
                mycnD2.Open();
                mycmdD2.Connection = mycnD2;
                mycmdD2.CommandText = "SELECT MetricID,MetricDesc,MetricValue FROM " + strQuotedTable;

                try {
                    // With CloseConnection, closing the reader also closes mycnD2.
                    myReader = mycmdD2.ExecuteReader(System.Data.CommandBehavior.CloseConnection);
                    // The schema table has one row per selected column, and its ColumnName field
                    // holds that column's name.
                    dt = myReader.GetSchemaTable();
                    string strTestD2;
                    strTestD2 = "";
                    strTestD2 = "<table  border=0 cellpadding=0 cellspacing=1 width=100% style='border-top:1px solid black;border-right:1px solid black;border-left:1px solid black;border-bottom:1px solid black;'>";
                    // The empty first header cell sits above the radio-button column.
                    strTestD2 += "<tr bgcolor=#f4f4f4 ><td></td>";

                    foreach (System.Data.DataRow r in dt.Rows) {
                        foreach (System.Data.DataColumn c in dt.Columns) {
                            if (c.ColumnName == "ColumnName") {
                                // A column named ROWID gets no header cell.
                                if (r[c].ToString() != "ROWID") {
                                    strTestD2 = strTestD2 + "<td bgcolor=#f4f4f4><b><font style='font-family:verdana;font-size:11px'>" + HttpUtility.HtmlEncode(r[c].ToString()) + "</b></font></td>";
                                }
                            }
                        }
                    }
                    strTestD2 += "</tr>";

                    string strColor;
                    // Each record becomes one row: a radio cell, then columns 0, 1 and 2, each
                    // HTML-encoded.
                    while (myReader.Read()) {
                        strColor = "#E7E7E7";
                        strTestD2 = strTestD2 + "<tr  class='TableContent' bgColor='#e7e7e7'>" +
                                                "<td width=10px bgColor= " + strColor + "  valign=middle>" +
                                                "<input type='radio' name='Reports' onclick='hdnRowID.value=\"" + HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(myReader[0].ToString())) + "\"'> " +
                                                "</td>" +
                                                "<td width=90  bgColor= " + strColor + ">" + HttpUtility.HtmlEncode(myReader[0].ToString()) + "</td>" +
                                                "<td    bgColor= " + strColor + " >" + HttpUtility.HtmlEncode(myReader[1].ToString()) + "</td>" +
                                                "<td    bgColor= " + strColor + " >" + HttpUtility.HtmlEncode(myReader[2].ToString()) + "</td></tr>";
                    }
                    // The rows are appended to whatever Favorites already holds, and the closing
                    // table tag follows after the reader is closed.
                    Favorites.Text = Favorites.Text + strTestD2;

                    myReader.Close();

                    mycnD2.Close();
                    Favorites.Text = Favorites.Text + "</table>";
                } catch (System.Exception ex) {
                    // The error is matched on the prefix of its message. On a permission error the
                    // browser shows an alert and goes back one page. Any other error redirects to
                    // the help page, carrying id, fn and UserID.
                    if (ex.Message.ToString().StartsWith("SELECT permission denied")) {
                        Response.Write("<script>alert('Must grant SELECT permissions for the base table!')</script>");
                        Response.Write("<script>history.go(-1)</script>");
                    } else {
                        Response.Redirect("metrics_format_help.aspx?id=" + Request["id"] + "&fn=" + Request["fn"] + "&userid=" + Request["UserID"]);
                        Response.End();
                    }
                }
            }
        }

        #region Web Form Designer generated code
        /// <summary>
        /// InitializeComponent runs before base.OnInit, so the Load and Click handlers are attached
        /// before those events fire.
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
            this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.cmdPrev.Click += new System.Web.UI.ImageClickEventHandler(this.cmdPrev_Click);
            this.cmdNext.Click += new System.Web.UI.ImageClickEventHandler(this.cmdNext_Click);
        }
        #endregion

        /// <summary>
        /// Cancel returns to the metrics list for the same user.
        /// </summary>
        private void cmdCancel_Click(object sender, System.EventArgs e)
        {
            Response.Redirect("metrics.aspx?userid=" + Request["UserID"]);
        }

        /// <summary>
        /// When fn is "edit", the chosen row goes as qid and the request's id is kept. Otherwise
        /// the row goes as id, with rt=Y.
        /// </summary>
        private void cmdNext_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            // the chosen row goes back to the metric's page, which stores the query that reads its value
            if (Request["fn"] == "edit")
                Response.Redirect("metrics_edit.aspx?fn=next&id=" + Request["id"] + "&qid=" + hdnRowID.Value + "&userid=" + Request["UserID"]);
            else
                Response.Redirect("metrics_add.aspx?rt=Y&id=" + hdnRowID.Value + "&userid=" + Request["UserID"]);
        }

        /// <summary>
        /// Back returns to the previous step, keeping fn and the user id.
        /// </summary>
        private void cmdPrev_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            Response.Redirect("metrics_addRT2.aspx?fn=" + Request["fn"] + "&userid=" + Request["UserID"]);
        }
    }
}
