/*
 * Builds a field-setup grid for a report from the columns of the data source described in the
 * request, then saves that setup under a work ID. Page_Load runs on every request, including
 * postbacks before the button handlers, so litTbl and hdnFieldCount are rebuilt each time.
 * cmdNext_Click reads the numbered form fields back (include1, fieldlabel1, and so on up to
 * hdnFieldCount) and writes them to data_tmp_reports and lkp_reportfields. GetWorkID is the shared
 * key: it comes from the request, else from ViewState, else from the current time. Wizard values
 * travel between pages in query strings.
 */
using System; 
using System.Data; 
using System.Data.OleDb; 
using System.Web; 
using System.Web.UI; 
using System.Web.UI.WebControls; 
using System.Web.UI.HtmlControls; 
using MySql.Data.MySqlClient; 
using System.Data.SqlClient; 


namespace IntranetAdmin
{
	public class reports_addRT3 : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Label lblName;

		protected System.Web.UI.WebControls.ImageButton cmdPrev;
		protected System.Web.UI.WebControls.ImageButton cmdNext;
		protected System.Web.UI.WebControls.Button cmdCancel;
		protected System.Web.UI.WebControls.Literal litTbl;
		protected System.Web.UI.WebControls.Literal litJSFrame;
		/// <summary>
		/// Holds how many numbered field rows were rendered, so cmdNext_Click knows how far to loop
		/// over the posted include/dbfield/fieldlabel values.
		/// </summary>
		protected System.Web.UI.HtmlControls.HtmlInputHidden hdnFieldCount;
		/// <summary>
		/// divSetup and divPreview are toggled against each other by setting their inline display
		/// style; only one is shown at a time.
		/// </summary>
		protected System.Web.UI.HtmlControls.HtmlGenericControl divSetup;
		protected System.Web.UI.WebControls.ImageButton cmdBack;
		protected System.Web.UI.WebControls.ImageButton cmdPreview;
		protected System.Web.UI.HtmlControls.HtmlGenericControl divPreview;
	
		/// <summary>
		/// Picks a branch by the posted dbtype, reads only the column shape of the source, and
		/// writes one table row per column into litTbl.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			string sWorkID=GetWorkID();
			string QW=@"" + ((char)34);
			

			lblName.Text =  Server.HtmlEncode(Request["rname"]);

			// For Access, the column list comes from filling a DataSet with the session query or a
			// select on the table. These inputs carry no name attributes, so none of their values
			// post back by name.
			if (Request["dbtype"].ToString() == "Access") 
			{
				string SQL = "";
				if (Request["rsourcetype"] == "query") 
					SQL = Session["SQLQuery"].ToString();
				else if (Request["rsourcetype"]=="table")
					SQL = "select * from " + Request["tItem"].ToString();
				OleDbConnection objConn1 = new OleDbConnection(Request["connstring"].ToString());
				objConn1.Open();
				string strSql1 = SQL;
				OleDbDataAdapter objAdapter1 = new OleDbDataAdapter();
				objAdapter1.SelectCommand= new OleDbCommand(strSql1,objConn1);
				DataSet objDataSet1 = new DataSet();
				objAdapter1.Fill(objDataSet1,"Employee");
				DataTable objTable = objDataSet1.Tables[0];
				litTbl.Text="";
				foreach(DataColumn myCol in objTable.Columns)
				{
					litTbl.Text = litTbl.Text +  "<tr bgcolor=#f6f6f6>";
					litTbl.Text = litTbl.Text +  "<td  align=center><input type=checkbox checked ></td>";
					litTbl.Text = litTbl.Text +  "<td>" +myCol.ColumnName + "</td><td><input value=" + myCol.ColumnName + "></td>";
					litTbl.Text = litTbl.Text +  "<td  align=center><input type=submit style='width:30px' value='...'></td>";
					litTbl.Text = litTbl.Text +  "<td  align=center><input type=checkbox></td>";
					litTbl.Text = litTbl.Text +  "<td  align=center><input type=checkbox></td>";
                    // Shows the .NET type name without its namespace, for example System.Int32
                    // becomes Int32.
                    litTbl.Text = litTbl.Text + "<td align=center>" + myCol.DataType.ToString().Replace("System.", "") + "</td>";
					litTbl.Text = litTbl.Text +  "</tr>";
				}
				litTbl.Text = litTbl.Text +  "</tr>";
				objConn1.Close();
			}
			
			
			
			// This is a separate if, not an else-if of the Access test, and the Oracle block below
			// is the else of this test.
			if (Request["dbtype"].ToString() == "SQL Server") 
			{
				string SQL = "";
				if (Request["rsourcetype"] == "query") 
					SQL = Request["tItem"].ToString();
				else if (Request["rsourcetype"]=="sp")
					SQL = Request["tItem"].ToString();
				else if (Request["rsourcetype"]=="table")
					SQL = "select * from " + Request["tItem"].ToString();
				// The connection string is assembled from the server, database, user and password
				// values carried in the request.
				string strConn1 = new SqlConnectionStringBuilder { InitialCatalog = Request["dbname"], DataSource = Request["svrname"], UserID = Request["uid"], Password = Request["pwd"] }.ConnectionString;

				string SQL1 =  strConn1;
				

				string strSql1 ="";
				SqlConnection myConn1 = new SqlConnection(SQL1);
				myConn1.Open();
                // For a stored procedure, the procedure is called with one empty-string argument
                // per parameter so its result columns can be read.
                if (Request["rsourcetype"]=="sp")
				{
					// Looks up the procedure's parameters by name through syscolumns joined to
					// sysobjects. Only the number of rows is used below.
					strSql1 = "select  syscolumns.name as Parameter_name,type_name(xusertype),colid as Param_order from syscolumns,sysobjects where syscolumns.id = sysobjects.id  and sysobjects.name = @spname";
					SqlCommand myCmd1a = new SqlCommand(strSql1,myConn1);
					myCmd1a.Parameters.AddWithValue("@spname", SQL);
					   SqlDataReader myReader1a = myCmd1a.ExecuteReader();
					    string sTmp="";
					    while (myReader1a.Read()) 
							sTmp += "'',";
					    myReader1a.Close();

					    // Each parameter row adds "''," and the trailing comma is then cut off.
					    // With three parameters this gives " '','',''", which is appended to the
					    // procedure name.
					    if (sTmp.Length>1)
						    sTmp=" " + sTmp.Substring(0,sTmp.Length-1);
					    SqlCommand myCmd1 = new SqlCommand(SQL + sTmp,myConn1); 
					    myCmd1.ExecuteNonQuery();
					   SqlDataReader myReader1 = myCmd1.ExecuteReader();
					    // GetSchemaTable returns one row per result column, with schema columns
					    // that include ColumnName and DataType. The inner loop reacts only to
					    // those two.
					    DataTable objTable = myReader1.GetSchemaTable();
					    litTbl.Text="";
					    int rctr=0;
					    // Alongside the grid, a CREATE TABLE #tmp statement is built with one
					    // bracketed column per result column.
					    string sTmpTable = "CREATE TABLE #tmp(";
					    foreach(DataRow dr in objTable.Rows)
					    {
						    string dbfield="";
						    rctr=rctr+1;
						    litTbl.Text = litTbl.Text +  "<tr bgcolor=#f6f6f6>";
						    foreach(DataColumn myCol in objTable.Columns)
						    {
							    if (myCol.ColumnName == "ColumnName")
							    {
								    litTbl.Text = litTbl.Text +  "<td  align=center><input type=checkbox checked name=include" + rctr + "></td>";
								    // The hidden dbfield keeps the real column name, and
								    // fieldlabel starts as that name for the user to edit. The tip
								    // value is echoed back from the posted form so it survives
								    // postbacks.
								    litTbl.Text = litTbl.Text +  "<td><input type=hidden name=dbfield" + rctr + " value='" + dr[myCol] + "'>" + dr[myCol] + "</td><td><input name=fieldlabel" + rctr  + " value='" + dr[myCol] + "'><input type=input name=tip" + rctr  + " value='" + HttpUtility.HtmlAttributeEncode(Request["tip" + rctr]) + "'></td>";
								    dbfield = dr[myCol].ToString();
							    }
							    if (myCol.ColumnName == "DataType")
							    {
								    // Types are mapped by text replacement. A column Id of
								    // System.Int32 and Name of System.String add "[Id] [Int32],
								    // [Name] [varchar], ".
								    sTmpTable += "[" + dbfield + "] " +  "[" + dr[myCol].ToString().Replace("System.","").Replace("String","varchar").Replace("Double","decimal") + "], ";

								    litTbl.Text = litTbl.Text +  "<td  align=center><input type=submit style='width:30px' value='...' onclick='openWin(" + rctr + ");return false;'></td>";
								    // Text and date columns can be criteria but not totals; any
								    // other type can be a total but not a criterion. Disabled
								    // checkboxes are not posted, so they are saved as N.
								    if(dr[myCol].ToString().Replace("System.","") == "String" || dr[myCol].ToString().Replace("System.","") == "DateTime")
								    {
									    litTbl.Text = litTbl.Text +  "<td  align=center><input name=istotal" + rctr  + " type=checkbox disabled></td>";
									    litTbl.Text = litTbl.Text +  "<td  align=center><input name=iscriteria" + rctr  + " type=checkbox ></td>";
								    }
								    else
								    {
									    litTbl.Text = litTbl.Text +  "<td  align=center><input name=istotal" + rctr  + " type=checkbox></td>";
									    litTbl.Text = litTbl.Text +  "<td  align=center><input name=iscriteria" + rctr  + " type=checkbox disabled></td>";
								    }
								    if (myCol.ColumnName == "DataType")
									    litTbl.Text = litTbl.Text +  "<td  align=center><input type=hidden name=datatype" + rctr +" value=" + dr[myCol].ToString().Replace("System.","") +  ">" + dr[myCol].ToString().Replace("System.","") + "</td>";
							    }
						    }

					    }
					    litTbl.Text = litTbl.Text +  "</tr>";
					    myReader1.Close();
					    hdnFieldCount.Value = Convert.ToString(rctr);
					    // Drops the final ", " and closes the column list, giving for example
					    // "CREATE TABLE #tmp([Id] [Int32], [Name] [varchar])".
					    sTmpTable=sTmpTable.Substring(0,sTmpTable.Length-2)+ ")";
					    // Kept in ViewState for cmdNext_Click, which stores it as RTTmpCreate.
					    // Other branches never set it, and Convert.ToString turns the missing
					    // value into "".
					    ViewState["sTmpTable"] = sTmpTable;

					    strSql1="";
				}
				else
				{
					// Table and query sources run the SQL directly and read its schema the same
					// way.
					SqlCommand myCmd1 = new SqlCommand(SQL,myConn1);
					try
					{
						SqlDataReader myReader1 = myCmd1.ExecuteReader();
						DataTable objTable = myReader1.GetSchemaTable();
						litTbl.Text="";
						int rctr=0;
						foreach(DataRow dr in objTable.Rows)
						{
							rctr=rctr+1;
							litTbl.Text = litTbl.Text +  "<tr bgcolor=#f6f6f6>";
							foreach(DataColumn myCol in objTable.Columns)
							{
								if (myCol.ColumnName == "ColumnName")
								{
                                    // Browsers post "on" for a checked checkbox, so the include
                                    // and criteria choices posted back are re-applied when the
                                    // grid is rebuilt.
                                    if (Request["include" + rctr] == "on")
									    litTbl.Text = litTbl.Text +  "<td  align=center><input type=checkbox checked name=include" + rctr + "></td>";
                                    else
									    litTbl.Text = litTbl.Text +  "<td  align=center><input type=checkbox  name=include" + rctr + "></td>";
									litTbl.Text = litTbl.Text +  "<td><input type=hidden name=dbfield" + rctr + " value='" + dr[myCol] + "'>" + dr[myCol] + "</td><td><input name=fieldlabel" + rctr  + " value='" + dr[myCol] + "'><input type=hidden name=tip" + rctr  + " value='" + HttpUtility.HtmlAttributeEncode(Request["tip" + rctr]) + "'></td>";
								}
								if (myCol.ColumnName == "DataType")
								{
									litTbl.Text = litTbl.Text +  "<td  align=center><input type=submit style='width:30px' value='...' onclick='openWin(" + rctr + ");return false;'></td>";
									if(dr[myCol].ToString().Replace("System.","") == "String" || dr[myCol].ToString().Replace("System.","") == "DateTime")
									{
										litTbl.Text = litTbl.Text +  "<td  align=center><input name=istotal" + rctr  + " type=checkbox disabled></td>";
										if (Request["iscriteria" + rctr] == "on")
                                            litTbl.Text = litTbl.Text + "<td  align=center><input name=iscriteria" + rctr + " type=checkbox checked ></td>";
                                        else
                                            litTbl.Text = litTbl.Text + "<td  align=center><input name=iscriteria" + rctr + " type=checkbox ></td>";

									}
									else
									{
										litTbl.Text = litTbl.Text +  "<td  align=center><input name=istotal" + rctr  + " type=checkbox></td>";
										litTbl.Text = litTbl.Text +  "<td  align=center><input name=iscriteria" + rctr  + " type=checkbox disabled></td>";
									}
									if (myCol.ColumnName == "DataType")
										litTbl.Text = litTbl.Text +  "<td align=center><input type=hidden name=datatype" + rctr +" value=" + dr[myCol].ToString().Replace("System.","") +  ">" + dr[myCol].ToString().Replace("System.","") + "</td>";
								}
							}

						}
						myReader1.Close();
						hdnFieldCount.Value = Convert.ToString(rctr);
						litTbl.Text = litTbl.Text +  "</tr>";
					}
					catch (Exception)				
					{
						// If the SQL fails, the user is sent back to reports_addRT2.aspx with all
						// wizard values. Each value is URL-encoded, then
						// JavaScript-string-encoded, because it sits inside a single-quoted script
						// string.
						Response.Write("<script>alert('Invalid SQL!');location.href='reports_addRT2.aspx?z=SQL&htmlheader=" + HttpUtility.JavaScriptStringEncode(Server.UrlEncode(Request["htmlheader"])) + "&tItem=" + HttpUtility.JavaScriptStringEncode(Server.UrlEncode(Request["tItem"])) + "&connstring=" + HttpUtility.JavaScriptStringEncode(Server.UrlEncode(Request["connstring"])) + "&rsourcetype=" + HttpUtility.JavaScriptStringEncode(Server.UrlEncode(Request["rsourcetype"])) + "&rname=" + HttpUtility.JavaScriptStringEncode(Server.UrlEncode(Request["rname"])) + "&rgroup=" + HttpUtility.JavaScriptStringEncode(Server.UrlEncode(Request["rgroup"])) + "&rdesc=" + HttpUtility.JavaScriptStringEncode(Server.UrlEncode(Request["rdesc"])) + "&dbtype=" + HttpUtility.JavaScriptStringEncode(Server.UrlEncode(Request["dbtype"])) + "&svrname=" + HttpUtility.JavaScriptStringEncode(Server.UrlEncode(Request["svrname"])) + "&dbname=" + HttpUtility.JavaScriptStringEncode(Server.UrlEncode(Request["dbname"])) + "&uid=" + HttpUtility.JavaScriptStringEncode(Server.UrlEncode(Request["uid"])) + "&pwd=" + HttpUtility.JavaScriptStringEncode(Server.UrlEncode(Request["pwd"])) + "&rd=rt&fn=" + HttpUtility.JavaScriptStringEncode(Server.UrlEncode(Request["fn"])) + "&id=" + HttpUtility.JavaScriptStringEncode(Server.UrlEncode(Request["id"])) + "&userID=" + HttpUtility.JavaScriptStringEncode(Server.UrlEncode(Request["UserID"])) + "'</script>");
						// Ends the response so none of the grid is rendered after the redirect
						// script.
						Response.End();
					}
				}
				myConn1.Close();
			}
			else if (Request["dbtype"].ToString() == "Oracle") 
			{
				OleDbConnection objConnOracle = new OleDbConnection();
				objConnOracle.ConnectionString = Request["connstring"].ToString();
				try
				{
					objConnOracle.Open();
				}
				catch (Exception ex)
				{
					string sMsg=ex.Message;
				}
				OleDbCommand objCommand = new OleDbCommand("SELECT * FROM cat WHERE TABLE_TYPE ='TABLE' and Instr(TABLE_NAME,'$') = 0", objConnOracle);
				DataSet objDsTest = new DataSet();
				OleDbDataAdapter objData = new OleDbDataAdapter(objCommand);
				objData.Fill(objDsTest,"tablename");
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
			this.cmdBack.Click += new System.Web.UI.ImageClickEventHandler(this.cmdBack_Click);
			this.cmdPreview.Click += new System.Web.UI.ImageClickEventHandler(this.cmdPreview_Click);
			this.cmdPrev.Click += new System.Web.UI.ImageClickEventHandler(this.cmdPrev_Click);
			this.cmdNext.Click += new System.Web.UI.ImageClickEventHandler(this.cmdNext_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		/// <summary>
		/// Returns to the previous wizard page and passes every wizard value, plus the work ID, in
		/// the query string.
		/// </summary>
		private void cmdPrev_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			Response.Redirect("reports_addRT2.aspx?workid=" + Server.UrlEncode(GetWorkID()) + "&editor1=" + Server.UrlEncode(Request["editor1"])  + "&tItem=" + Server.UrlEncode(Request["tItem"])  + "&connstring=" + Server.UrlEncode(Request["connstring"]) + "&rsourcetype=" + Server.UrlEncode(Request["rsourcetype"])  + "&rname=" + Server.UrlEncode(Request["rname"])  + "&rgroup=" + Server.UrlEncode(Request["rgroup"])  + "&rdesc=" + Server.UrlEncode(Request["rdesc"]) + "&dbtype=" + Server.UrlEncode(Request["dbtype"]) + "&svrname=" + Server.UrlEncode(Request["svrname"]) + "&dbname=" + Server.UrlEncode(Request["dbname"]) + "&uid=" + Server.UrlEncode(Request["uid"]) + "&pwd=" + Server.UrlEncode(Request["pwd"]) + "&rd=rt&fn=" + Server.UrlEncode(Request["fn"]) + "&id=" + Server.UrlEncode(Request["id"]) + "&userID=" + Server.UrlEncode(Request["UserID"]));
		}

		/// <summary>
		/// Turns null into an empty string and otherwise escapes characters such as quotes and
		/// backslashes for use inside a MySQL string literal.
		/// </summary>
		private string EscapeSql(string sValue)
		{
			if (sValue == null)
				return "";
			return MySqlHelper.EscapeString(sValue);
		}

		/// <summary>
		/// Saves the report and its field setup under the current work ID, then switches the page
		/// to the preview panel.
		/// </summary>
		private void cmdNext_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			string QW=@"" + ((char)34);
			String strSql="";
			clsDatabaseStuff objDatabase =new clsDatabaseStuff();
			MySqlDataReader myReader;

			String sMyDate=System.DateTime.Now.ToString();
			DateTime oMyDate = Convert.ToDateTime(sMyDate);
			string TodayYear=oMyDate.Year.ToString();
			string TodayMonth=oMyDate.Month.ToString();
			string TodayDay=oMyDate.Day.ToString();
			string TodayHour=oMyDate.Hour.ToString();
			string TodayMinute=oMyDate.Minute.ToString();
			string TodaySecond=oMyDate.Second.ToString();

			// The timestamp is year-month-day without zero padding, so month 3 and day 5 give a
			// string ending in "-3-5".
			string sFName=TodayYear + "-" + TodayMonth + "-" + TodayDay;
			int i;
            // Rows for this work ID are deleted before they are inserted, so pressing Next again
            // replaces the saved setup instead of adding to it.
            strSql = "delete from data_tmp_reports where workid = '" + EscapeSql(GetWorkID()) + "'";
			objDatabase.ExecuteSQL(strSql);

            // Single quotes are stripped from the name, description, group, source type and source
            // item before escaping. The header from editor1 is stored URL-encoded.
            strSql = "insert into data_tmp_reports(RTTmpCreate,WorkID,rttimestamp,reporttype,reportname,reportdesc,reportgroup,reporturl,lastupdated,active,restricted,rtsourcetype,rtsource,rtheader,rtconnstring,rtdbtype,rtsvrname,rtdbname,rtuid,rtpwd) values('" + EscapeSql(Convert.ToString(ViewState["sTmpTable"])) + "','" +  EscapeSql(GetWorkID()) + "','" + sFName + "','realtime','" + EscapeSql(Request["rname"].Replace("'","")) + "','" + EscapeSql(Request["rdesc"].Replace("'","")) + "','" + EscapeSql(Request["rgroup"].Replace("'","")) + "','report_custom_template.aspx',now(),'Y','N','" + EscapeSql(Request["rsourcetype"].Replace("'","")) + "','" + EscapeSql(Request["tItem"].Replace("'","")) + "','" + EscapeSql(Server.UrlEncode(Request["editor1"])) + "','" + EscapeSql(Request["connstring"]) + "','" + EscapeSql(Request["dbtype"]) + "','" + EscapeSql(Request["svrname"]) + "','" + EscapeSql(Request["dbname"]) + "','" + EscapeSql(Request["uid"]) + "','" + EscapeSql(Request["pwd"]) + "')";
			objDatabase.ExecuteSQL(strSql);

            strSql = "delete from lkp_reportfields where workid = '" + EscapeSql(GetWorkID()) + "'";
			objDatabase.ExecuteSQL(strSql);
			// Field numbers start at 1 to match the rctr counter used when the grid was rendered.
			for(i = 1; i <= System.Convert.ToUInt16(hdnFieldCount.Value); i++)
			{
				string Include="N"; if (Request["include" + i] == "on") Include="Y";
				string Istotal="N"; if (Request["istotal" + i] == "on") Istotal="Y";
				string Iscriteria="N"; string sSQLCrit="";
				if (Request["iscriteria" + i] == "on") 
				{
					Iscriteria="Y";
					// Criteria fields get a lookup query for up to 50 distinct values. For a table
					// it reads the table itself; for a procedure or query it reads #tmp, the table
					// described by RTTmpCreate.
					if (Request["rsourcetype"]=="table")
						sSQLCrit="select distinct TOP 50  " + Request["dbfield" + i] + " from " + Request["tItem"] + "";
					else if (Request["rsourcetype"]=="sp" || Request["rsourcetype"]=="query")
						sSQLCrit="select distinct TOP 50    " + Request["dbfield" + i] + " from #tmp";

				}
				// fieldnum stores the loop index, so saved fields keep the order of the grid rows.
				strSql="insert into lkp_reportfields(datatype,updatedate,fieldnum,WorkID,includefield,dbfield,fieldlabel,fieldtooltip,istotalfield,iscriteria,criteriaitems)  values('" + EscapeSql(Request["datatype" + i]) + "',now()," + i + ",'" + EscapeSql(GetWorkID()) + "','" + Include + "','" + EscapeSql(Request["dbfield" + i]) + "','" + EscapeSql(Request["fieldlabel" + i]) + "','" + EscapeSql(Request["tip" + i]) + "','" + Istotal + "','" + Iscriteria + "','" + EscapeSql(sSQLCrit) + "')";
				objDatabase.ExecuteSQL(strSql);
			
			}

			divSetup.Attributes.Add("style","display:none");
			// Writes script that loads the report template page for this work ID into the frame
			// named f.
			litJSFrame.Text="frames['f'].location.href='/Intranet/report_custom_template.aspx?workid=" + GetWorkID() + "'";
			divPreview.Attributes.Add("style","display:");
			

		}


		/// <summary>
		/// Returns the work ID for this page and keeps it in ViewState, so later postbacks reuse it
		/// without it being present in the request.
		/// </summary>
		protected string GetWorkID()
		{
			string WorkID="";
            // A work ID in the request always wins and overwrites any value already in ViewState.
            if (Request["workid"] != null && Request["workid"] != "")
			{
                ViewState["WorkID"] = Request["workid"];
				return (ViewState["WorkID"].ToString());

			}
			else
			{
				if (ViewState["WorkID"] == null)
				{
					WorkID="";
					clsDatabaseStuff objDatabase =new clsDatabaseStuff();
					
					String sMyDate=System.DateTime.Now.ToString();
					DateTime oMyDate = Convert.ToDateTime(sMyDate);
					string TodayYear=oMyDate.Year.ToString();
					string TodayMonth=oMyDate.Month.ToString();
					string TodayDay=oMyDate.Day.ToString();
					string TodayHour=oMyDate.Hour.ToString();
					string TodayMinute=oMyDate.Minute.ToString();
					string TodaySecond=oMyDate.Second.ToString();
					string vCurrentDate=TodayYear + "-" + TodayMonth + "-" + TodayDay;
					// Parts are joined without padding or separators. Hour 9, minute 7 and second
					// 2 add "972", so different times can produce the same ID.
					string sFName=TodayYear + "" + TodayMonth + "" + TodayDay + "" + TodayHour +""+ TodayMinute +""+ TodaySecond;
                    ViewState["WorkID"] = sFName;
					return (ViewState["WorkID"].ToString());
				}
				else
				{
					return (ViewState["WorkID"].ToString());
				}
			}
		}

		/// <summary>
		/// Shows the setup grid again and hides the preview panel; nothing saved is changed.
		/// </summary>
		private void cmdBack_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			divSetup.Attributes.Add("style","display:");
			divPreview.Attributes.Add("style","display:none");

		}

		private void cmdPreview_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			// Opens the report preview for the current work ID, passing the userid from the
			// request through.
			Response.Redirect("reports.aspx?fn=preview&workid=" + GetWorkID() + "&userid=" + Request["userid"]);

		}
	}
}
