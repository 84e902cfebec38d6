using System;
using System.Web.Security;
using System.Configuration;
using System.Data.SqlClient;
using System.Net.Mail;

namespace zalnerix
{
	/// <summary>
	/// admin 的摘要描述。
	/// </summary>
	public class admin : System.Web.UI.Page
	{
		private SqlConnection conn;
		private int PageSize=20;
		public System.Web.UI.WebControls.Button SubmitButton;
		public System.Web.UI.WebControls.DropDownList PageDropDown;
		public System.Web.UI.WebControls.TextBox file;
		public System.Web.UI.WebControls.Label lblPageCount;
		public System.Web.UI.WebControls.Label lblRecordCount;
		public System.Web.UI.WebControls.Label lblCurrentPage;
		public string mblist;
		public string pagelist;
		public string urlid ;
		public string urlsrc ;
		public string datetr;
		public string datesettr;
		public string PriceStr;
		public string lestr;
		private void Page_Load(object src, System.EventArgs e)
		{
			ckuser();
			int recordcount;//比數
			int pagecount = 0;//頁數
			int currentpage = 0;//第幾頁
			conn=new SqlConnection(ConfigurationSettings.AppSettings["constr"]);
			conn.Open();
			if(Request.Params["Name"]=="cl")
			{
				string prid=Request.Params["prid"];
				string sqlc="update ask set hot='N' where Aid=@Aid";
				SqlCommand cmdc=new SqlCommand(sqlc,this.conn);
				cmdc.Parameters.AddWithValue("@Aid",(object)prid ?? DBNull.Value);
				cmdc.ExecuteNonQuery();	 
			}
			string mode=Request.Params["he"];

			if(mode=="search")
			{
				string sr=Request.Params["keyword"];
				string myquery = "select * from ask where Aid=@Aid";
				SqlCommand cmdSearch = new SqlCommand(myquery,conn);
				cmdSearch.Parameters.AddWithValue("@Aid",(object)sr ?? DBNull.Value);
				SqlDataReader sdrSearch = cmdSearch.ExecuteReader();

				while(sdrSearch.Read())
				{
					this.lestr=sdrSearch[3].ToString();
					urlid = sdrSearch[0].ToString();
					urlsrc = sdrSearch[1].ToString();
					datetr = sdrSearch[4].ToString();
					datesettr= sdrSearch[6].ToString();
					PriceStr =sdrSearch[5].ToString();
				}
				sdrSearch.Close();
			}

			if(!base.Page.IsPostBack)
			{
				recordcount=CalculateRecord();
				pagecount=recordcount/PageSize;
				
				if(recordcount%PageSize>0)
					pagecount=pagecount+1;
			
				lblPageCount.Text=pagecount+"";
				lblRecordCount.Text=recordcount+"";
			}

			int lastid=0;
			int firstid=0;
			string lasts=Request.Params["last"];
			string firsts=Request.Params["first"];
			if(lasts!=null)
				lastid=Convert.ToInt32(lasts);
			if(firsts!=null)
				firstid=Convert.ToInt32(firsts);

			if(Request.Params["PageIndex"]!=null)
				currentpage=Convert.ToInt32(Request.Params["PageIndex"]);//current page
			String sql="select top "+PageSize+" * from ask";
			if(lastid>0)
				sql=sql+" where Aid<"+lastid;
			if(firstid>0)
				sql=sql+" where Aid<="+firstid;
			String BTSql=sql+" order by Aid desc";

			SqlDataReader sdr;
			SqlCommand cmd = new SqlCommand(BTSql,conn);
			sdr = cmd.ExecuteReader();
			string rows="<table width='100%'>";
			int n=0;
			while(sdr.Read())
			{ 
				if(n==0)
				{
					firstid=Convert.ToInt32(sdr[0])+PageSize;
				}
				rows=rows+"<tr id=row"+n+"><td height='35' align=center><input type=checkbox name=sel"+n+" id=sel"+n+" value='"+sdr[0]+"'></td><td height='35' >"+Server.HtmlEncode(sdr[1].ToString())+"</td><td height='35' >"+Server.HtmlEncode(sdr[4].ToString())+"</td><td height='35' >"+Server.HtmlEncode(sdr[6].ToString())+"</td><td height='35' >"+Server.HtmlEncode(sdr[5].ToString())+"</td><td height='35' >"+Server.HtmlEncode(sdr[3].ToString())+"</td><td height='35' align=center><a href=?Name=cl&prid="+sdr[0]+"&PageIndex="+currentpage+"&last="+lastid+">hot</a>&nbsp;&nbsp;<a href=?he=search&keyword="+sdr[0]+"&PageIndex="+currentpage+"&last="+lastid+">修改</a></td></tr>";
				n++;
				if(n==PageSize)
				{
					lastid=Convert.ToInt32(sdr[0]);
				}
			}
				
			sdr.Close();
			conn.Close();
			mblist=rows+"</table>";

			//計算頁數
			if(pagecount==0)
			{
				lblCurrentPage.Text="";
				pagelist="";
			}
			else
			{ 
				lblCurrentPage.Text=currentpage+"";
				pagelist="<a href=?PageIndex="+(currentpage-1)+"&first="+firstid+">Prev</a>&nbsp;&nbsp;<a href=?PageIndex="+(currentpage+1)+"&last="+lastid+">Next</a>";
				if(currentpage==pagecount)
				{
					pagelist="<a href=?PageIndex="+(currentpage-1)+"&first="+firstid+">Prev</a>";
				}
				if(currentpage==0)
				{
					pagelist="<a href=?PageIndex="+(currentpage+2)+"&last="+lastid+">Next</a>";
					lblCurrentPage.Text=currentpage+1+"";
				}
			}
		}

		private void Page_Unload(object src, System.EventArgs e)
		{
			if(conn!=null)
				conn.Close();
		}
		
		public int CalculateRecord()
		{		
			int RecordCount;
			string strSQLC="select count(*) from ask";
			SqlCommand cmdC = new SqlCommand(strSQLC,conn);
			SqlDataReader sdrC=cmdC.ExecuteReader();

			if(sdrC.Read())
				RecordCount=int.Parse(sdrC[0].ToString());
			else
				RecordCount=0;
			
			sdrC.Close();
			
			return RecordCount;
		}


		public void ckuser()
		{
			string username = System.Configuration.ConfigurationSettings.AppSettings["user"]; 
			if(Session["webspider"]==null)
			{
				Response.Redirect( "login.aspx" );
				return;
			}
			if(Session["webspider"].ToString() != username)
			{
				Response.Redirect( "login.aspx" );
			}
		}
		
		public void HandleCommand(object src, System.Web.UI.WebControls.CommandEventArgs e)
		{
			try{
				string uid = Request.Params["rnd"];
				string title = Request.Params["title"];
				string content = Request.Params["content"];
				string hot = Request.Params["hot"];
				conn=new SqlConnection(
				System.Configuration.ConfigurationSettings.AppSettings["constr"]);
				conn.Open();
				String sqlt="update ask set title=@title,content=@content,hot=@hot where Aid=@Aid";
				SqlCommand cmdt=new SqlCommand(sqlt,conn);
				cmdt.Parameters.AddWithValue("@title",title ?? "");
				cmdt.Parameters.AddWithValue("@content",content ?? "");
				cmdt.Parameters.AddWithValue("@hot",hot ?? "");
				cmdt.Parameters.AddWithValue("@Aid",(object)uid ?? DBNull.Value);
				cmdt.ExecuteNonQuery();
				conn.Close();
				string pg = Request.Params["page"];
				string sr=Request.Params["keyword"];
				base.Response.Redirect("http://intranet.example/Admin/admin_ask.aspx?pg="+pg+"&keyword="+sr);
			}catch{
				urlid ="error";
			}
		}
	}
}
