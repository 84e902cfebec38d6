/*
 * Shows a stored snapshot of one page. The tb query value selects a datatable row that supplies
 * the connection details and the table name, and the row whose id equals the url query value
 * supplies the content, title and date. Each space-separated keyword is then wrapped in highlight
 * markup in the content and the title. Any exception, such as a missing query value, is swallowed
 * and leaves the fields as they were.
 */
using System;
using System.Data.SqlClient;
namespace landelia
{
	public class SnapshotPage : System.Web.UI.Page
	{
		
	
	public string url,SourceUrl;
public string keyword;
public string TableName;
public string Title;
public string CreatedAt;
public string Content;
public SqlDataReader Reader;
public SqlCommand comm;
public string constring;

		/// <summary>
		/// tb defaults to 1 when it is missing or not a number.
		/// </summary>
		public int gettb()
	{
		
	
		try
		{
		if(Request.QueryString["tb"]!=null)
		{   return int.Parse(Request.QueryString["tb"]);
			
		}
		return 1;
		}
		catch
		{
			return 1;
		}
		}
public void getdatatable()
{
  string connstr=System.Configuration.ConfigurationSettings.AppSettings["constring2"];  
    SqlConnection conn=new SqlConnection(connstr);
 
    conn.Open();
    
     	 

	SqlCommand cmd = new SqlCommand();
	  cmd.Connection=conn;

string sql="select *  from datatable  where id="+gettb()+" order by dt desc";
	  cmd.CommandText=sql;
      Reader = cmd.ExecuteReader();
      // If several rows match, the last one read wins; if none match, constring stays null.
      while(Reader.Read())
      {
		  constring="Data Source="+Reader["host"].ToString()+";Initial Catalog="+Reader["db"].ToString()+";User Id="+Reader["username"].ToString()+";Password="+Reader["pass"];
	 
		  TableName=Reader["tablename"].ToString();
   
	  }
	  Reader.Close();
	  conn.Close();
 }
	public void Page_Load(object src,EventArgs e)
	{
	
try{		
		url=Request.QueryString["url"];
	url=url.Trim();
SourceUrl=Request.QueryString["url1"];
	SourceUrl=SourceUrl.Trim();
		
 getdatatable();
	  
 SqlConnection conn=new SqlConnection(constring);
 
    conn.Open();
    
   
	  comm = new SqlCommand();
	  comm.Connection=conn;

      string sql="select * from "+TableName+" where id=@id";
	  comm.CommandText=sql;
      // The url query value is used as the row id; SourceUrl is only read and trimmed.
      comm.Parameters.Add(new SqlParameter("@id",url));
      Reader = comm.ExecuteReader();
      while(Reader.Read())
      {
		  Content=Reader["kuaizhao"].ToString();
	  Title=Reader["tit"].ToString();
      CreatedAt=Reader["dt"].ToString();	  
	  }
	  Reader.Close();
	  conn.Close();
	
		keyword=Request.QueryString["keyword"];

		string [] arr;

	
		char[] sp1;
		sp1=new char[1]{' '};
		arr=keyword.Split(sp1);
		for(int i=0;i<arr.Length;i++)
		{
			// Every occurrence of each term is replaced by the same term inside highlight markup,
			// e.g. "net" in "asp net" becomes wrapped in the yellow font tag.
			Content=Content.Replace(arr[i],"<font color=#e10900 style='BACKGROUND-COLOR: yellow' >"+arr[i]+"</font>");
				Title=Title.Replace(arr[i],"<font color=#e10900 style='BACKGROUND-COLOR: yellow' >"+arr[i]+"</font>");
		}
		
   }
		catch
		{}
		}
		

	}
}
