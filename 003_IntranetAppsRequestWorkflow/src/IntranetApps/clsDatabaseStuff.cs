/*
 * Runs MySQL queries and statements against one local intranet database, and answers workflow
 * permission checks from a user's level in workflow_users. FillDataReader returns an open reader
 * whose connection closes only when that reader is closed, so each caller must call Close; the
 * permission helpers do this right after reading one row. ExecuteSQL runs statement text with no
 * parameters and closes its own connection. FillDatasetSqlServer instead builds a SQL Server
 * connection string from its arguments and fills a DataSet table named tmpDS.
 */
using System;
using System.Data; 
using System.Data.SqlClient;
using MySql.Data.MySqlClient;

namespace IntranetApps
{
	public class clsDatabaseStuff
	{
		public clsDatabaseStuff()
		{
		} 

		/// <summary>
		/// The parameters are attached as given. CommandBehavior.CloseConnection ties the
		/// connection's lifetime to the returned reader, so a caller that never closes the reader
		/// keeps the connection open.
		/// </summary>
		public MySqlDataReader FillDataReader(string sSQL, params MySqlParameter[] parameters)
		{
			string connectionString = "Database=intranet; Data Source=localhost;User Id=user1;Password=YOUR_PASSWORD";
			MySqlConnection conn = new MySqlConnection(connectionString); 
			MySqlCommand myCmd = new MySqlCommand(sSQL); 
			myCmd.Parameters.AddRange(parameters);
			myCmd.Connection = conn; 
			conn.Open(); 

			MySqlDataReader dr = myCmd.ExecuteReader(CommandBehavior.CloseConnection);
			return dr; 

		} 

		// The user's level in workflow_users, or null for a user not in it.
		private string WorkflowUserLevel(string userID)
		{
			MySqlDataReader dr = FillDataReader("select userlevel from user_info,workflow_users where user_info.userid = workflow_users.userid and user_info.userid = @UserID", new MySqlParameter("@UserID", userID));
			string level = dr.Read() ? dr["userlevel"].ToString() : null;
			dr.Close();
			return level;
		}

		public bool IsPowerUser(string userID)
		{
			// "admin" is compared exactly here. Any other id needs the level Power User, and an id
			// missing from workflow_users yields null and so false.
			return userID == "admin" || WorkflowUserLevel(userID) == "Power User";
		}

		// A user not in workflow_users is Read Only, as the pages work it out.
		public bool IsReadOnly(string userID)
		{
			if (userID.ToLower() == "admin")
				return false;
			string level = WorkflowUserLevel(userID);
			return level == null || level == "Read Only";
		}

		// A User saves a request assigned to him only, as the edit pages enable Save for its assignee alone.
		public bool IsUserNotAssignee(string userID, string requestID, string fullName)
		{
			// Admin, and every level other than User, returns false here. That includes null for
			// an unknown id, so only User-level callers reach the request lookup.
			if (userID.ToLower() == "admin" || WorkflowUserLevel(userID) != "User")
				return false;
			MySqlDataReader dr = FillDataReader("select AssignedTo from workflow_request where RequestID = @RequestID", new MySqlParameter("@RequestID", requestID));
			// When no request row matches, Read is false and assignee is false, so the method
			// returns true.
			bool assignee = dr.Read() && dr["AssignedTo"].ToString() == fullName;
			dr.Close();
			return !assignee;
		}

		/// <summary>
		/// The statement runs as given with no parameters, so every value must already be in sSQL.
		/// The affected-row count is discarded.
		/// </summary>
		public void ExecuteSQL(string sSQL)
		{ 
			
			string connectionString = "Database=intranet; Data Source=localhost;User Id=user1;Password=YOUR_PASSWORD";
			MySqlConnection conn = new MySqlConnection(connectionString);
			MySqlCommand myCmd = new MySqlCommand(sSQL); 
			myCmd.Connection = conn; 
			conn.Open();  

			myCmd.CommandText = sSQL; 
			myCmd.ExecuteNonQuery();
			conn.Close();

		} 

		public DataSet FillDatasetSqlServer(string sSQL,string DataSource,
			string DB,string UID,string PWD)
		{ 
			string connectionString;
			SqlConnection conn;
			SqlDataAdapter myCmd;
			DataSet myRS = new DataSet();
			connectionString = "Database=" + DB +
				"; Data Source=" + DataSource +
				";User Id=" + UID +
				";Password=" + PWD;  
			
			conn = new SqlConnection(connectionString);
			myCmd = new SqlDataAdapter(sSQL, conn);
			try
			{
				// When the connection starts closed, Fill opens and closes it itself. The finally
				// block closes it only if it is still open.
				myCmd.Fill(myRS, "tmpDS");
			}
			catch (Exception e)
			{ 
				throw e; 
			}  
			finally 
			{
				if(conn.State == ConnectionState.Open) conn.Close();
			} 
			return myRS; 
		} 
	} 
}
