/*
 * Shows headlines from an external XML feed in the repeater R1, loading the top-stories category
 * on the first request and another category when one of six radio buttons changes on a postback.
 * Each load formats the NewsFeedURL app setting with a category name, reads the XML into a DataSet
 * with an inferred schema and binds its fourth table. Any exception hides tblMain and writes an
 * error message instead. Page_Load also streams a loading banner to the browser before the feed is
 * read, and a script that hides it afterward.
 */
namespace Intranet
{
	using System;
	using System.ComponentModel;
	using System.Data;
	using System.Web;
	using System.Web.SessionState;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using  MySql.Data.MySqlClient;

	public class modNewsHeadlines : System.Web.UI.Page
	{



		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.HtmlControls.HtmlTable tblMain;
		protected System.Web.UI.WebControls.Repeater R1;
		protected System.Web.UI.WebControls.DropDownList NewsType;
		protected System.Web.UI.WebControls.RadioButton rd1;
		protected System.Web.UI.WebControls.RadioButton rd2;
		protected System.Web.UI.WebControls.RadioButton rd3;
		protected System.Web.UI.WebControls.RadioButton rd4;
		protected System.Web.UI.WebControls.RadioButton rd5;
		protected System.Web.UI.WebControls.RadioButton rd6;

		#region " Windows Form Designer generated code "

		private void Page_Load(object sender, System.EventArgs e)
		{

			// Response.Write output goes ahead of the page's rendered markup; Flush sends this
			// banner, whose table id is loading, to the browser before the feed download below.
			Response.Write("<table style='position:absolute' id=loading border=0 align=center height=100% width=100%><tr><td align=center><font face=verdana size=3 color=green>News Headlines Are Loading...<br><img src='graphics/pleasewait2.gif' width='82' height='10' border='0' alt=''></font></td></tr></table>" );
			Response.Flush();

			// Runs 11 times, p from 0 through 10, writing two empty absolutely positioned divs and
			// flushing each time, 22 divs in all.
			for (int p=0;p<=10;p++)
			{
				Response.Write("<div style='position:absolute;top:5px'>&nbsp;</div>" );
				Response.Write("<div style='position:absolute;top:5px'>&nbsp;</div>" );
				Response.Flush();
			}



			// Only the first request loads the feed here; on a postback the handler of the changed
			// radio button rebinds R1, since ASP.NET raises change events after Load.
			if (!this.IsPostBack){
				System.Data.DataSet ds=new System.Data.DataSet();

				try{
					// The setting is a format string whose {0} receives the category, here
					// "topstories"; XmlReadMode.Auto infers tables from the document's nested
					// elements.
					ds.ReadXml (String.Format(System.Configuration.ConfigurationSettings.AppSettings["NewsFeedURL"], "topstories"),XmlReadMode.Auto);
					// Tables[3] is the fourth inferred table and depends on the feed's element
					// layout; if the feed yields fewer tables, the index throws and the catch
					// hides the table.
					R1.DataSource=ds.Tables[3];
					R1.DataBind();
					tblMain.Visible=true;
					ds.Dispose();
				}catch (System.Exception)
				{
					// Catches every exception alike, whether from the download, the parse or the
					// table index.
					tblMain.Visible=false;
					Response.Write("<font face=verdana size=2>&nbsp;Error - Cannot connect to news server..please try again later.");
				}
			}


			// Sets display none on the element with id loading, removing the banner once the
			// browser reaches this script.
			Response.Write("<script>loading.style.display='none'</script>" );
		}

		/// <summary>
		/// Each rd handler repeats the first-load sequence with its own category: topstories,
		/// sports, entertainment, business, health or stocks; on failure it writes a short "Error"
		/// text instead of the first-load message.
		/// </summary>
		private void rd1_CheckedChanged(object sender, System.EventArgs e)
		{
			try{
				System.Data.DataSet ds=new System.Data.DataSet();
				ds.ReadXml (String.Format(System.Configuration.ConfigurationSettings.AppSettings["NewsFeedURL"], "topstories"),XmlReadMode.Auto);
				R1.DataSource=ds.Tables[3];
				R1.DataBind();
				tblMain.Visible=true;
				ds.Dispose();
			}catch (System.Exception)
			{
				tblMain.Visible=false;
				Response.Write("Error");
			}
		}
		private void rd2_CheckedChanged(object sender, System.EventArgs e)
		{
			try{
				System.Data.DataSet ds=new System.Data.DataSet();
				ds.ReadXml (String.Format(System.Configuration.ConfigurationSettings.AppSettings["NewsFeedURL"], "sports"),XmlReadMode.Auto);
				R1.DataSource=ds.Tables[3];
				R1.DataBind();
				tblMain.Visible=true;
				ds.Dispose();
			}catch (System.Exception)
			{
				tblMain.Visible=false;
				Response.Write("Error");
			}
		}
		private void rd3_CheckedChanged(object sender, System.EventArgs e)
		{
			try{
				System.Data.DataSet ds=new System.Data.DataSet();
				ds.ReadXml (String.Format(System.Configuration.ConfigurationSettings.AppSettings["NewsFeedURL"], "entertainment"),XmlReadMode.Auto);
				R1.DataSource=ds.Tables[3];
				R1.DataBind();
				tblMain.Visible=true;
				ds.Dispose();
			}catch (System.Exception)
			{
				tblMain.Visible=false;
				Response.Write("Error");
			}
		}
		private void rd4_CheckedChanged(object sender, System.EventArgs e)
		{
			try{
				System.Data.DataSet ds=new System.Data.DataSet();
				ds.ReadXml (String.Format(System.Configuration.ConfigurationSettings.AppSettings["NewsFeedURL"], "business"),XmlReadMode.Auto);
				R1.DataSource=ds.Tables[3];
				R1.DataBind();
				tblMain.Visible=true;
				ds.Dispose();
			}catch (System.Exception)
			{
				tblMain.Visible=false;
				Response.Write("Error");
			}
		}
		private void rd5_CheckedChanged(object sender, System.EventArgs e)
		{
			try{
				System.Data.DataSet ds=new System.Data.DataSet();
				ds.ReadXml (String.Format(System.Configuration.ConfigurationSettings.AppSettings["NewsFeedURL"], "health"),XmlReadMode.Auto);
				R1.DataSource=ds.Tables[3];
				R1.DataBind();
				tblMain.Visible=true;
				ds.Dispose();
			}catch (System.Exception)
			{
				tblMain.Visible=false;
				Response.Write("Error");
			}
		}
		private void rd6_CheckedChanged(object sender, System.EventArgs e)
		{
			try{
				System.Data.DataSet ds=new System.Data.DataSet();
				ds.ReadXml (String.Format(System.Configuration.ConfigurationSettings.AppSettings["NewsFeedURL"], "stocks"),XmlReadMode.Auto);
				R1.DataSource=ds.Tables[3];
				R1.DataBind();
				tblMain.Visible=true;
				ds.Dispose();
			}catch (System.Exception)
			{
				tblMain.Visible=false;
				Response.Write("Error");
			}
		}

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
			this.rd1.CheckedChanged += new System.EventHandler(this.rd1_CheckedChanged);
			this.rd2.CheckedChanged += new System.EventHandler(this.rd2_CheckedChanged);
			this.rd3.CheckedChanged += new System.EventHandler(this.rd3_CheckedChanged);
			this.rd4.CheckedChanged += new System.EventHandler(this.rd4_CheckedChanged);
			this.rd5.CheckedChanged += new System.EventHandler(this.rd5_CheckedChanged);
			this.rd6.CheckedChanged += new System.EventHandler(this.rd6_CheckedChanged);

		}
		#endregion
	}
}
