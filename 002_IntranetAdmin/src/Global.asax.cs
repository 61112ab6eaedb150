/*
 * Handles application-level ASP.NET events. Each new session gets an ODBC connection string under
 * the "gConn" key. Any unhandled error is recorded in session state and reported to the browser as
 * a short message instead of the default error page. The other event handlers are empty.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;

namespace IntranetAdmin
{
	public class Global : System.Web.HttpApplication
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public Global()
		{
			InitializeComponent();
		}	
		
		protected void Application_Start(Object sender, EventArgs e)
		{

		}
 
		protected void Session_Start(Object sender, EventArgs e)
		{
			// Written afresh at the start of every session, so pages can read it from session
			// state under "gConn".
			Session["gConn"] = "DRIVER={MySQL ODBC 3.51 Driver};SERVER=localhost;" +
				"DATABASE=intranet;" +
				"USER=root;PASSWORD=<password>;OPTION=3;"; 

		}

		protected void Application_BeginRequest(Object sender, EventArgs e)
		{

		}

		protected void Application_EndRequest(Object sender, EventArgs e)
		{

		}

		protected void Application_AuthenticateRequest(Object sender, EventArgs e)
		{

		}

		protected void Application_Error(Object sender, EventArgs e)
		{
			try
			{						
				// Page exceptions usually arrive wrapped in an HttpUnhandledException, so one
				// level of InnerException is unwrapped to report the real cause; deeper nesting is
				// left as it is.
				Exception exc = Server.GetLastError();
				if (exc != null && exc.InnerException != null)
					exc = exc.InnerException;
				
				// If there is no last error, exc is null and this line throws; any Session access
				// also throws when the request has no session state. Both cases fall through to
				// the catch block.
				Session["ErrorMsg"] = exc.Message;
				Session["ExceptionType"] =  exc.GetType().ToString();
				Session["PageErrorOccured"] = Request.CurrentExecutionFilePath;
				// Clearing the error stops ASP.NET from replacing this output with its own error
				// page.
				Server.ClearError();
				Response.Write("<font face=verdana size=2>We apologize, but an unrecoverable error has occurred. " + 
					"<br>Please contact your administrator for assistance.  " +
					"<br><br><b>Page:</b> " + Session["PageErrorOccured"] +
					"<br><b>Error Message:</b> " + Session["ErrorMsg"]);

			}
			catch (Exception)
			{			
				// Fallback output. SessionText reads Context.Session without throwing, so the page
				// and message show whatever was stored before the failure, or are left blank.
				Server.ClearError();
				Response.Write("<font face=verdana size=2>We apologize, but an unrecoverable error has occurred. " + 
					"<br>Please contact your administrator for assistance.  " +
					"<br><br><b>Page:</b> " + SessionText("PageErrorOccured") +
					"<br><b>Error Message:</b> " + SessionText("ErrorMsg"));
			}
		}

		/// <summary>
		/// Returns the session value for key as text, or an empty string when the request has no
		/// session or the key is unset.
		/// </summary>
		private string SessionText(string key)
		{
			System.Web.SessionState.HttpSessionState s = Context.Session;
			if (s == null || s[key] == null)
				return "";
			return s[key].ToString();
		}

		protected void Session_End(Object sender, EventArgs e)
		{

		}

		protected void Application_End(Object sender, EventArgs e)
		{

		}
			
		#region Web Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.components = new System.ComponentModel.Container();
		}
		#endregion
	}
}
