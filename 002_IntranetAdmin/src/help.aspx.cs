using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace IntranetAdmin
{
	/// <summary>
	/// Help page whose controls are only declared for the markup. No code here reads or sets them.
	/// </summary>
	public class help : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.DropDownList lstEmployee;
		protected System.Web.UI.WebControls.CheckBox chkAnnouncements;
		protected System.Web.UI.WebControls.CheckBox Checkbox8;
		protected System.Web.UI.WebControls.CheckBox Checkbox1;
		protected System.Web.UI.WebControls.CheckBox Checkbox2;
		protected System.Web.UI.WebControls.CheckBox Checkbox3;
		protected System.Web.UI.WebControls.CheckBox Checkbox4;
		protected System.Web.UI.WebControls.CheckBox Checkbox5;
		protected System.Web.UI.WebControls.CheckBox Checkbox6;
		protected System.Web.UI.WebControls.CheckBox Checkbox7;
	
		/// <summary>
		/// Has no server-side work. Everything shown comes from the markup.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{	
	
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
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);     
		}

	}
}
