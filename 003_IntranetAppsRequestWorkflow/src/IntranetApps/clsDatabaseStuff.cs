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

		public bool IsPowerUser(string userID)
		{
			if (userID == "admin")
				return true;
			MySqlDataReader dr = FillDataReader("select userlevel from user_info,workflow_users where user_info.userid = workflow_users.userid and user_info.userid = @UserID", new MySqlParameter("@UserID", userID));
			bool powerUser = dr.Read() && dr["userlevel"].ToString() == "Power User";
			dr.Close();
			return powerUser;
		}

		// A user not in workflow_users is Read Only, as the pages work it out.
		public bool IsReadOnly(string userID)
		{
			if (userID.ToLower() == "admin")
				return false;
			MySqlDataReader dr = FillDataReader("select userlevel from user_info,workflow_users where user_info.userid = workflow_users.userid and user_info.userid = @UserID", new MySqlParameter("@UserID", userID));
			bool readOnly = !dr.Read() || dr["userlevel"].ToString() == "Read Only";
			dr.Close();
			return readOnly;
		}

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
