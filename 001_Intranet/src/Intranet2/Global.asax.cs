/*
 * Turns an unhandled request error into either a redirect or a plain HTML error page, writing an
 * event log entry for each page it writes. Application_Error takes the last server error and
 * copies its message, type and failing path into Session. It then clears the error and picks an
 * outcome from the path or the message. If any of that throws, the catch block makes the choice
 * again from SessionText, which reads the same keys back or yields empty strings. The other
 * lifecycle handlers do nothing.
 */
namespace Intranet2 {
	using System;
	using System.Data.SqlClient;
	using System.Web;

	public class Global : System.Web.HttpApplication {

		public Global() {
			InitializeComponent();
		}	

		private void InitializeComponent() {							
		}


		protected void Application_Start(Object sender, EventArgs e) {
		}
	
		protected void Session_Start(Object sender, EventArgs e) {
		}

		protected void Application_BeginRequest(Object sender, EventArgs e) {
		}

		protected void Application_EndRequest(Object sender, EventArgs e) {
		}

		protected void Application_AuthenticateRequest(Object sender, EventArgs e) {
		}

		protected void Application_Error(Object sender, EventArgs e) {
			try
			{
				// Only one level of InnerException is unwrapped, so with deeper nesting the
				// message shown comes from the second exception in the chain.
				Exception exc = Server.GetLastError();
			
				//get actuall exception error
				if (exc != null && exc.InnerException != null)
					exc = exc.InnerException;

				// A null exc throws here, as does Session when the request has no session state;
				// either way control moves to the catch block.
				Session["ErrorMsg"] = exc.Message;			
				Session["ExceptionType"] = exc.GetType().ToString();
				Session["PageErrorOccured"] = Request.CurrentExecutionFilePath;

				// Clearing the error before writing the response stops ASP.NET from replacing this
				// output with its own error page.
				Server.ClearError();
        
                // The tests run in order, page path first and then message. Both maintenance
                // branches redirect instead of writing and make no log entry.
                if (Session["PageErrorOccured"].ToString () == "/Intranet/content_myviews.aspx")
                {
                    Response.Redirect("System_Maintenance.aspx") ;
                }
                else if (Session["ErrorMsg"].ToString().StartsWith("Database is down, contact your administrator"))
                {
                    // This markup goes out unencoded. Its inline script hides an element named
                    // loading if one exists, and the link resubmits the form as a retry.
                    Response.Write("<font face=verdana size=2><script>try{loading.style.display='none'}catch(e){}</script><font style='font-family:arial;font-size:14px'><b><html><body><form name=frm>Intranet is busy. Please try again later. <br><br><a href='' style='font-family:arial;font-size:11px;color:blue' onclick='document.frm.submit();return false'>Click here to try again</a></form></body></html>" );
                    System.Diagnostics.EventLog.WriteEntry("Application", "MESSAGE: " + Session["ErrorMsg"] + "\nSOURCE: " + Session["ExceptionType"] + "\nFORM: " + Session["PageErrorOccured"], System.Diagnostics.EventLogEntryType.Error );    
                
                }
                else if (Session["ErrorMsg"].ToString () == "Unable to connect to any of the specified MySQL hosts.")
                {
                    Response.Redirect("System_Maintenance.aspx") ;
                }
                else
                {
                    //send to html
                    Response.Write ("<font face=verdana size=2>We apologize, but an unrecoverable error has occurred. <br>Please contact your administrator for assistance.  <br><br><b>Page:</b> " + Server.HtmlEncode(Session["PageErrorOccured"].ToString()) + "<br><b>Error Message:</b> " + Server.HtmlEncode(Session["ErrorMsg"].ToString()));
                    // Text shown to the user goes through HtmlEncode, while the event log entry,
                    // written under the source name Application, gets the raw values.
                    System.Diagnostics.EventLog.WriteEntry("Application", "MESSAGE: " + Session["ErrorMsg"] + "\nSOURCE: " + Session["ExceptionType"] + "\nFORM: " + Session["PageErrorOccured"], System.Diagnostics.EventLogEntryType.Error );    
                
                }
			}
			catch (Exception)
			{
                Server.ClearError();
                // SessionText returns empty strings when there is no session or a key was never
                // set, so with no session every branch below falls to the generic page with blank
                // fields.
                string errorMsg = SessionText("ErrorMsg");
                string exceptionType = SessionText("ExceptionType");
                string pageErrorOccured = SessionText("PageErrorOccured");
                // Unlike the try block, there is no redirect branch here, so the maintenance cases
                // reach the generic page.
                if (errorMsg.StartsWith("Database is down, contact your administrator"))
                {
                    Response.Write("<font face=verdana size=2><script>try{loading.style.display='none'}catch(e){}</script><font style='font-family:arial;font-size:14px'><b><html><body><form name=frm>Intranet is busy. Please try again later. <br><br><a href='' style='font-family:arial;font-size:11px;color:blue' onclick='document.frm.submit();return false'>Click here to try again</a></form></body></html>" );
                    System.Diagnostics.EventLog.WriteEntry("Application", "MESSAGE: " + errorMsg + "\nSOURCE: " + exceptionType + "\nFORM: " + pageErrorOccured, System.Diagnostics.EventLogEntryType.Error );    
                }
                else
                {
                    Response.Write ("<font face=verdana size=2>We apologize, but an unrecoverable error has occurred. <br>Please contact your administrator for assistance.  <br><br><b>Page:</b> " + Server.HtmlEncode(pageErrorOccured) + "<br><b>Error Message:</b> " + Server.HtmlEncode(errorMsg));
                    System.Diagnostics.EventLog.WriteEntry("Application", "MESSAGE: " + errorMsg + "\nSOURCE: " + exceptionType + "\nFORM: " + pageErrorOccured, System.Diagnostics.EventLogEntryType.Error );    
                }
			}
		}

		/// <summary>
		/// Goes through Context.Session, which is null rather than throwing when the request has no
		/// session state.
		/// </summary>
		private string SessionText(string key) {
			System.Web.SessionState.HttpSessionState s = Context.Session;
			if (s == null || s[key] == null)
				return "";
			return s[key].ToString();
		}

		protected void Session_End(Object sender, EventArgs e) {
		}

		protected void Application_End(Object sender, EventArgs e) {
		}



	}


}
