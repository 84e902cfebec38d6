/*
 * Lets a visitor submit a URL with a category and stores it in the list table under the task that
 * has the fewest entries so far. Page_Load opens the shared conn through start, stops with a
 * message when tasktable is empty, and hides the form. ShowAddForm then reveals the form.
 * add_action checks the auth query value, the cookie and the open setting, refuses a URL already
 * in list, inserts the row and sets a cookie whose lifetime comes from the timespan setting. conn
 * is shared by these methods and is closed on their exit paths and again in Page_Unload when it is
 * not null.
 */
using System;
using System.Web;
using System.Data.SqlClient;
namespace landelia
{
    public class AddSitePage : System.Web.UI.Page
	{
      public System.Web.UI.WebControls.Button AddButton;
      public SqlConnection conn;
      public string type="";
public System.Web.UI.WebControls.TextBox url;
public System.Web.UI.WebControls.DropDownList TypeList;
public DateTime StartedAt;
	
	public int RetryCount;
    /// <summary>
    /// Gives "yes" only when the auth query value equals the addpass app setting; a missing auth
    /// value gives "no", and callers compare against these strings.
    /// </summary>
    public string ckuser()
	{
		string admin;
			 admin=System.Configuration.ConfigurationSettings.AppSettings["addpass"];
		if(Request.QueryString["auth"]!=null)
		{
			if(Request.QueryString["auth"]==admin)
			{
				return "yes";
			}
		}
		return "no";
	}
	public string GetLeastCoveredTaskId()
	{
         string sql;
		 string displaystr;
          // Every tid is first joined into one space-separated string, then split back into an
          // array below.
          sql="select tid from tasktable ";
		  displaystr="";
          SqlCommand comm=new SqlCommand(sql,conn);
		  SqlDataReader dr1=comm.ExecuteReader();
		  while(dr1.Read())
		  {     
			  
			  displaystr=displaystr+dr1["tid"].ToString()+" ";
		   }
		 dr1.Close();
		 
     displaystr=displaystr.Trim();
	char[] sp1;
	string[] arr;
	sp1=new char[1]{' '};
     arr=displaystr.Split(sp1);
	 if(arr.Length==0)
	 {
		 return "err";
	 }
	 else
	 {
	     // min starts above any real count, so the first task is always taken first; the strict
	     // comparison keeps the earliest tid on ties. Example: tids 3 and 5 with 4 and 2 list rows
	     // give "5".
	     long min=99999999999999;
		 string str="";
		 for(int i=0;i<arr.Length;i++)
		 {int count=0;
          sql="select count(*) as ct from list where tid="+arr[i];
		 comm=new SqlCommand(sql,conn);
		 dr1=comm.ExecuteReader();
		while(dr1.Read())
		{count=int.Parse(dr1["ct"].ToString());}
		dr1.Close();
       if(min>count)
	   {
		   min=count;
		   str=arr[i];
	   }}
	   return str;}
	   }
	   /// <summary>
	   /// A later add_action from a non-admin is refused while this cookie is present; it expires
	   /// "timespan" minutes from now, e.g. 30 gives 30 minutes, and int.Parse throws if the
	   /// setting is not a number.
	   /// </summary>
	   public void addcookies()
{
     string timespan;
	timespan=System.Configuration.ConfigurationSettings.AppSettings["timespan"];
	HttpCookie hk=new HttpCookie("webspider_addsite");
	DateTime now2=DateTime.Now;
	int t=int.Parse(timespan);
	TimeSpan ts2=new TimeSpan(0,0,t,0);
	hk.Expires=now2.Add(ts2);
	hk.Values.Add("add","1");
	Response.AppendCookie(hk);
}
/// <summary>
/// Gives "err" when tasktable has no rows and "ok" otherwise; Page_Load calls it before any task
/// can be chosen.
/// </summary>
public string HasTasks()
	{     string sql;
		int ct=0;
	 sql="select count(*) as ct from tasktable ";
	 SqlCommand comm=new SqlCommand(sql,conn);

		  SqlDataReader dr1=comm.ExecuteReader();
		  while(dr1.Read())
		  {   
			 ct=int.Parse(dr1["ct"].ToString());
		  }
		  dr1.Close();
		  if(ct==0)
		  {return "err";}
		else			 
		return "ok";
   
   }
	
   
public void Page_Load(object src,EventArgs e)
	{
	
	 // This connection is reused by HasTasks here and by add_action on postback.
	 conn=start();
	 StatementLabel.Text=System.Configuration.ConfigurationSettings.AppSettings["statement"];
	 
	 if(HasTasks()=="err")
	 {conn.Close();
	 Response.Write("站点准备中,spider未设置。");
	 // Response.End stops the page, so the form is never offered while no task exists.
	 Response.End();}
	 // The entry controls start hidden; ShowAddForm makes them visible.
	 url.Visible=false;
	 AddButton.Visible=false;
	 TypeList.Visible=false;
	}
public void Page_Unload(object src,EventArgs e)
	{
	 if(conn!=null)
	 conn.Close();
	}
public void add_action(object src,System.Web.UI.WebControls.CommandEventArgs e)
	{
     string open;
		open=System.Configuration.ConfigurationSettings.AppSettings["open"];
	 HttpCookie httpc;
	httpc=Request.Cookies["webspider_addsite"];
	// An admin (ckuser "yes") skips the inner check; anyone else is refused when they already hold
	// the cookie or the open setting is "no".
	if(ckuser()=="no")
		if(httpc!=null||open=="no")
		{
		StatusLabel.Text="登录站点暂时停止。请稍后再试";
		ReturnButton.Visible=false;
		return;
			}
     StatusLabel.Text="正在操作";
	 string url1,le1,strsql;
     url1=url.Text; 
     le1=TypeList.SelectedValue;
	 
      SqlCommand comm;
	try
	{
	StartedAt=DateTime.Now;
		}
   catch(Exception)
   {
	   StatusLabel.Text="出错,请稍后再进行。";
	   conn.Close();return;
   }
		// The task is picked before the duplicate check, so it is computed even when the URL is
		// then refused.
		string tid1=GetLeastCoveredTaskId();
	  
	  comm = new SqlCommand();
	  comm.Connection=conn;
	strsql="select count(*)as ct from list where url=@url";
      comm.CommandText=strsql;
      // The @url parameter stays on this command and is reused by the insert below, which only
      // adds @le.
      comm.Parameters.Add(new SqlParameter("@url",url1));
      SqlDataReader dr1=comm.ExecuteReader();
      string ctt="";
      while(dr1.Read())
         ctt=dr1["ct"].ToString();
	  dr1.Close();
	  // Any count other than "0" means the URL is already listed, so nothing is inserted.
	  if(ctt!="0")
	  {
		  StatusLabel.Text="您的网站已添加入本程序的搜索序列";
		  conn.Close();
		  return;
	  }
   
      strsql="insert into list (url,tid,le) values(@url,"+tid1+",@le)";
      comm.CommandText=strsql;
      comm.Parameters.Add(new SqlParameter("@le",le1));
      comm.ExecuteNonQuery();
	url.Enabled=false;
	AddButton.Enabled=false;
	 StatusLabel.Text="您的网站已添加入本程序的搜索序列。<br>本程序为自动化搜索程序，不能保证您的网站能被正确收录，程序将按照收录标准在一定时间内进行搜索。("+tid1+")";
	conn.Close();
	// The cookie is only set after a successful insert.
	addcookies();
}
/// <summary>
/// Opens a connection from the constring2 setting; the caller owns it and must close it.
/// </summary>
protected SqlConnection start()  
     { 
		 string constring; 
	constring=System.Configuration.ConfigurationSettings.AppSettings["constring2"];  
    SqlConnection conn=new SqlConnection(constring);
	
    conn.Open();
    return conn;
     }
public void ShowAddForm(object src,System.Web.UI.WebControls.CommandEventArgs e)
{
url.Visible=true;
 url.Text="http://";
 TypeList.Visible=true;
	 AddButton.Visible=true;
	 StatementLabel.Visible=false;
	 ReturnButton.Visible=false;
	
}


public System.Web.UI.WebControls.Label StatusLabel;
public System.Web.UI.WebControls.Button ReturnButton;
public System.Web.UI.WebControls.Label StatementLabel;
}}
