/*
 * Renders one active KPI as a half-circle PNG gauge. Page_Load reads kpiID from the request and
 * loads that row through clsDatabaseStuff. The current value is either the stored CurrentVal, or,
 * when that text starts with "select", the KPIValue column of a query run over OLE DB using the
 * row's ConnString. A ChartDirector AngularMeter is then built with a 0 to UpperLimit scale,
 * coloured zones and a pointer at the current value, and its bytes become the response. OnInit
 * attaches Page_Load to the Load event.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.OleDb;
using ChartDirector;
using System.Net.Mail;
using System.Drawing;
using MySql.Data.MySqlClient;

namespace Intranet
{
    public class buildKPI : System.Web.UI.Page
    {
      

        private void Page_Load(object sender, EventArgs e)
        {
            string SQL = "";
            MySqlDataReader rs;
            string s = "" + (char)34;
            clsDatabaseStuff ds = new clsDatabaseStuff();

            long kpiID;
            // On a missing or non-numeric kpiID, TryParse leaves 0, so the query then looks for
            // kpiid=0.
            long.TryParse(Request["kpiID"], out kpiID);

            //get all the data we need
            SQL = "select KPIID,KPIName,UpperLimit,Active,TargetGoal,CurrentVal, normalzonestart,normalzoneend, warningzonestart,warningzoneend,dangerzonestart,dangerzoneend,ConnString "
            + "from data_kpi where active='Y' And kpiid=" + kpiID;


            rs = ds.FillDataReader(SQL);
            rs.Read();
            string m_KPIID = rs["KPIID"].ToString();
            string m_KPIName = rs["KPIName"].ToString();
            string m_UpperLimit = rs["UpperLimit"].ToString();
            string m_TargetGoal = rs["TargetGoal"].ToString();
            string m_CurrentVal = "";


            // The check is case-sensitive, so only a lowercase "select" prefix makes CurrentVal
            // run as a query.
            if (rs["CurrentVal"].ToString().StartsWith("select"))
            {
                OleDbConnection conn = new OleDbConnection();
                OleDbCommand cmd = new OleDbCommand();
                // Each '~' in the stored string becomes a backslash, so "C:~data~kpi.mdb" turns
                // into "C:\data\kpi.mdb".
                string connStr = rs["ConnString"].ToString().Replace("~", "\\");
                conn.ConnectionString = connStr;
                try
                {
                    conn.Open();
                    cmd.Connection = conn;
                    cmd.CommandText = rs["CurrentVal"].ToString();
                    // CloseConnection closes conn as soon as qrs is closed.
                    OleDbDataReader qrs = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                    qrs.Read();
                    // Only the first row's KPIValue column is used.
                    m_CurrentVal = qrs["KPIValue"].ToString();
                    qrs.Close();
                    conn.Close();


                }
                catch (Exception ex2)
                {
                    // On any failure the page sends this HTML text and Response.End stops it, so
                    // no image is drawn.
                    m_CurrentVal = "<FONT COLOR=RED>DB Error!</FONT>";
                    rs.Close();
                    Response.Write(m_CurrentVal);
                    Response.End();
                }
            }
            else
                m_CurrentVal = rs["CurrentVal"].ToString(); ;


            long n_NormalZoneStart = Convert.ToInt64(rs["normalzonestart"]);
            long n_NormalZoneEnd = Convert.ToInt64(rs["normalzoneend"]);
            long n_WarnZoneStart = Convert.ToInt64(rs["warningzonestart"]);
            long n_WarnZoneEnd = Convert.ToInt64(rs["warningzoneend"]);
            long n_DangerZoneStart = Convert.ToInt64(rs["dangerzonestart"]);
            long n_DangerZoneEnd = Convert.ToInt64(rs["dangerzoneend"]);
            rs.Close();





            // The value, whether stored or from the query, must parse as a number here.
            double m_dCurrentVal = Convert.ToDouble(m_CurrentVal);
            AngularMeter m = new AngularMeter(220, 115, Chart.CColor(Color.Beige), -1, 0);
            // Centre (100,100), radius 85, sweeping -90 to 90 degrees gives a half circle in the
            // 220x115 image.
            m.setMeter(100, 100, 85, -90, 90);
            double m_dUpperLimit = Convert.ToDouble(m_UpperLimit);
            double m_dScaleTickStep = 0;

            // With UpperLimit 200 the step is 50, so major ticks fall at 0, 50, 100, 150 and 200,
            // with minor ticks every 25.
            m_dScaleTickStep = Convert.ToDouble(m_dUpperLimit) / 4;


            try
            {


                // If the scale call throws, the gauge is still drawn without it.
                m.setScale(0, Convert.ToInt64(m_UpperLimit), m_dScaleTickStep, m_dScaleTickStep / 2, m_dScaleTickStep);
            }
            catch (Exception ex)
            {
                string s4 = ex.Message;
                string s3 = "";
            }
            try
            {
                // Each zone fills from radius 0 to 85, i.e. from the centre out to the rim.
                m.addZone(Convert.ToDouble(n_NormalZoneStart), Convert.ToDouble(n_NormalZoneEnd), 0, 85, 13104296);
                m.addZone(Convert.ToDouble(n_WarnZoneStart), Convert.ToDouble(n_WarnZoneEnd), 0, 85, 16777164);
                // A dangerzoneend of 0 means the KPI has no danger band.
                if (n_DangerZoneEnd != 0)
                    m.addZone(Convert.ToDouble(n_DangerZoneStart), Convert.ToDouble(n_DangerZoneEnd), 0, 85, 16737894);

            }
            catch (Exception ex)
            {

                string s4 = ex.Message;
                string s3 = "";
            }






            m.addText(100, 60, "", "Arial Bold", 12, Chart.TextColor, Chart.Center);
            m.setLabelFormat("<*font=Arial Bold,size=8*>{value}<*/font*>");
            // The current value is shown with two decimals in a small black box near the top
            // right.
            ChartDirector.TextBox textBox = m.addText(156, 8, m.formatValue(m_dCurrentVal, "2"), "Arial", 8, 0xffffff);
            textBox.setBackground(0x000000, -1, -1);



            m.addPointer(m_dCurrentVal, 0x40666699, 0x000000);




            // The PNG bytes are the whole response body, so the page can be used as an image
            // source.
            Response.ContentType = "image/png";
            Response.BinaryWrite(m.makeChart2(Chart.PNG));



        }

        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            // InitializeComponent runs first so the Load handler is attached before the base page
            // raises its events.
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

    }
}
