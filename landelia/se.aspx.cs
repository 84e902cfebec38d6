/*
 * Runs a full-text keyword search over several databases listed in the datatable table and shows
 * ten results per page. Page_Load reads the query values, removes filter words from the keyword
 * and splits it into arr before calling search. search lists related earlier searches, loads
 * connection strings and table names through getdatatable, then walks the tables from the
 * requested server index. It fills Results until ten rows are found or the tables run out, and
 * builds the next-page link and the session list of visited pages. CreateSource builds CONTAINS
 * queries from arr with getsql, getsql2 and addkeywords; on a fresh search, when total is 1, it
 * also counts the matches and records the keyword.
 */
using System;
using System.Data.SqlClient;
using System.Data;
namespace landelia
{
	public class SearchPage : System.Web.UI.Page
	{
		public SqlConnection conn;
		public string [] FilterTerms;
		public string Operator;
		public DataTable PageRows;
		public int PageMultiplier;
		public string keyword;
		public long total;
		public string [,] Results;
       public string[] arr,tbid;
		private string[] constring,tb;
		public string Message;
		public DateTime StartedAt;
		public int TableCount;//共有多少个表
		public string UrlCheck;
		public string FilterWords;
		public string OperatorParam;
		public char[] Separators;
		public string SeparatorText;
		public System.Web.UI.WebControls.Label SessionLinksLabel;
		public System.Web.UI.WebControls.Label NextPageLabel;
		public System.Web.UI.WebControls.Label MessageLabel;
		public System.Web.UI.WebControls.Label RelatedLabel;

		public SearchPage()
		{
		
			StartedAt=DateTime.Now;
			total=0;
			// Ten rows per page, with six columns per row as filled in search.
			Results=new string[10,6];

			FilterWords=System.Configuration.ConfigurationSettings.AppSettings["filter-string"];

			TableCount=0;
			Separators=new char[1]{'Й'};
			SeparatorText="Й";
		
		}
		protected SqlConnection start()  
     { 
		 string constring; 
	constring=System.Configuration.ConfigurationSettings.AppSettings["constring2"];  
    SqlConnection conn=new SqlConnection(constring);
	
    conn.Open();
	
    return conn;
     }
		/// <summary>
		/// Each query getter below returns its default both when the value is missing and when
		/// int.Parse throws, e.g. a=abc gives 0.
		/// </summary>
		public int GetAction()
		{
		
			try
			{
         if(Request.QueryString["a"]!=null)
			{
				return int.Parse(Request.QueryString["a"]);
			}
      return 0;
			}
     catch
			{
				return 0;
			}
}

		public int getdr()
{
		
			try
			{
         if(Request.QueryString["dr"]!=null)
			{
				return int.Parse(Request.QueryString["dr"]);
			}
      return 1;
			}
     catch
			{
				return 1;
			}
}


		public int GetPageMultiplier()
		{
		
			try
			{
				if(Request.QueryString["p"]!=null)
				{
					return int.Parse(Request.QueryString["p"]);
				}
				return 1;
			}
			catch
			{
				return 1;
			}
		}

		//取得当前server
		public int getcrserver()
		{
		
			try
			{
         if(Request.QueryString["server"]!=null)
			{
				return int.Parse(Request.QueryString["server"]);
			}
      return 0;
			}
      catch
			{
				return 0;
			}
		}
		//当前page
		public int getcrpage()
		{
			try
			{
				if(Request.QueryString["page"]!=null)
				{
					return int.Parse(Request.QueryString["page"]);
				}
   return 1;
			}
			catch
			{
				return 1;
			}
		}

		//搜索起始数
		public int getoffset()
		{
			try
			{
				if(Request.QueryString["offset"]!=null)
				{
					return int.Parse(Request.QueryString["offset"]);
				}
				return 0;
			}
			catch
			{
				return 0;
			}
		}
		//con来自哪个表
		public int getacserver()
		{
			try
			{
				if(Request.QueryString["ac"]!=null)
				{
					return int.Parse(Request.QueryString["ac"]);
				}
				return 1;
			}
			catch
			{
				return 1;
			}
		}
		public string geturlst(string url)
		{
			return url.Substring(0,url.LastIndexOf("/"));
		}
		/// <summary>
		/// Encoding.Unicode is little-endian, so bytes[1] is the high byte of the first character;
		/// values above 100 mean a code unit of at least 0x6500, while 'A' (0x0041) gives false.
		/// </summary>
		public bool ischinese(string s)
		{
			bool chk=false;
			byte[] bytes=System.Text.Encoding.Unicode.GetBytes(s);
			if(bytes[1]>100)
				chk=true;
			return chk;
		}
		//返回一个sql语句
		public string getsql(string tb)
		{
			// Takes the top PageMultiplier*10 rows so Fill can skip the earlier pages. Each
			// non-empty term before the last adds "contains(con,@ki)" followed by Operator, and
			// the last term is always appended. Example: arr {"a","b"} with "and" and
			// PageMultiplier 2 gives top 20 with contains(con,@k0) and contains(con,@k1).
			string str="select  top "+PageMultiplier*10+"  con,url,dt,tit,id from "+tb+" where  ";
			for(int i=0;i<arr.Length-1;i++)
			{
				if(arr[i]!="")
				{str=str+" contains(con,@k"+i+") "+this.Operator;}
			}
			return str+" contains(con,@k"+(arr.Length-1)+") order by pr,dt desc";
      
		}

      /// <summary>
      /// Uses the same predicate as getsql but only counts the matching rows.
      /// </summary>
      public string getsql2(string tb)
		{
			string str="select  count(*) as ct from "+tb+" where  ";
		
			for(int i=0;i<arr.Length-1;i++)
			{
				if(arr[i]!="")
				{str=str+" contains(con,@k"+i+") "+this.Operator;}
			}
			return str+" contains(con,@k"+(arr.Length-1)+") ";
      
		}
		private void addkeywords(SqlCommand comm)
		{
			for(int i=0;i<arr.Length;i++)
				comm.Parameters.Add(new SqlParameter("@k"+i,arr[i]));
		}
		public DataTable CreateSource(string constring,string tb,int cp,int pagesize ,int offset)
		{
			// search passes offset 10 on when a table filled the whole page, so reading resumes at
			// the plain page boundary.
			if(offset==10)
			{offset=0;}


			SqlConnection myConnection = new SqlConnection(constring);
			// Counting and keyword recording happen only on a fresh search; counting errors are
			// swallowed so results still load.
			if(total==1)
			{
				try 
				{
					
					myConnection.Open();
					SqlCommand	comm = new SqlCommand();
					comm.Connection=myConnection;
		
					string sql=getsql2(tb); 
		   

					comm.CommandText=sql;
					addkeywords(comm);
		SqlDataReader dr1 = comm.ExecuteReader();
		while(dr1.Read())
		{
			total=int.Parse(dr1["ct"].ToString());
		}
		if(total>=1)
			savexiangguan();
		dr1.Close();
		// The estimate multiplies one table's count by the number of tables, e.g. 35 matches and 3
		// tables give 105.
		Message=Message+" &nbsp;&nbsp    预计一共有<b>"+(total*TableCount)+"个结果</b>";

				}
				catch{}
			}
              
			
			string sql1=getsql(tb); 
			DataSet myDataSet = new DataSet();

       
			try
			{
				SqlDataAdapter myCommand = new SqlDataAdapter(sql1, myConnection);
				addkeywords(myCommand.SelectCommand);
				// Fill skips (cp-1)*10+offset rows of the top rows and keeps pagesize of them,
				// e.g. cp 2, offset 0 and pagesize 10 keep rows 10 to 19.
				myCommand.Fill(myDataSet,(cp-1)*10+offset,pagesize,"con");
			}
			catch(Exception ex)
			{
				myConnection.Close();
				Message+=ex.Message;
				Response.Redirect("error.htm");
			}
			myConnection.Close();
			return myDataSet.Tables["con"];

		}

/// <summary>
/// Loads the active ('a') tables, newest first, into the parallel arrays constring, tb and tbid;
/// one index means the same table in all three, and the page stops when there are none.
/// </summary>
public void getdatatable()
		{
  string connstr=System.Configuration.ConfigurationSettings.AppSettings["constring2"];  
    SqlConnection conn=new SqlConnection(connstr);
 
    conn.Open();
    
     	  
	   SqlCommand	comm = new SqlCommand();
	  comm.Connection=conn;

	   string sql="select count(*)as ct from datatable where isa='a'";
	  comm.CommandText=sql;
      SqlDataReader dr = comm.ExecuteReader();
      while(dr.Read())
      {TableCount=int.Parse(dr["ct"].ToString());    }
	  dr.Close();
	  if(TableCount==0)
	  {    conn.Close();
		  Response.Write("没有活动的数据表");
		  Response.End();
	  }
	   constring=new string[TableCount] ;
	   tb=new string[TableCount] ;tbid=new string[TableCount] ;
	   sql="select *  from datatable where isa='a' order by dt desc";
	  comm.CommandText=sql;
      dr = comm.ExecuteReader();
      int ix=0;
      while(dr.Read())
      {
		  // The connection string is built from the host, db, username and pass columns of each
		  // row.
		  constring[ix]="Data Source="+dr["host"].ToString()+";Initial Catalog="+dr["db"].ToString()+";User Id="+dr["username"].ToString()+";Password="+dr["pass"];
	  
		  tb[ix]=dr["tablename"].ToString();
    tbid[ix]=dr["id"].ToString();
		  ix++;
	  }
	  dr.Close();
	  conn.Close();
	  
 }
		//主要功能
		public void Page_Load(object src,EventArgs e)
		{
			
			MessageLabel.Text="";

			// a=1 marks a new search: it clears the session page links and sets total to 1 so that
			// CreateSource counts matches.
			if(GetAction()==1)
			{
					Session["lk"]="";
				total=1;
				
			}
           
			PageMultiplier=GetPageMultiplier();
			
			// opor=1 joins the terms with OR; any other value, including a missing one, joins them
			// with AND.
			OperatorParam=Request.QueryString["opor"];
			if(OperatorParam=="1")
			{
				Operator="or";
			}
			else
				Operator="and";

			
			keyword=Request.QueryString["keyword"];
			char[] sp1;
			sp1=new char[1]{' '};
			FilterTerms=FilterWords.Split(sp1);
			for(int i=0;i<FilterTerms.Length-1;i++)
			{
				if(keyword.IndexOf(FilterTerms[i])!=-1)
				{
					// Each matched filter word is reported in Message and replaced by a space.
					Message=Message+"'"+FilterTerms[i]+"'的使用过于频繁，已被忽略";
					keyword=keyword.Replace(FilterTerms[i]," ");
				}
			}
	// Trimming and collapsing double spaces keeps empty terms out of arr, e.g. " a  b " becomes
	// {"a","b"}.
	keyword=keyword.Trim();
		while(keyword.IndexOf("  ")!=-1)
		keyword=keyword.Replace("  "," ");
			arr=keyword.Split(sp1);
			search();

		}

		/// <summary>
		/// Stores the keyword in the text table only if it is not already there, with hot set to
		/// '1'; any error only sets RelatedLabel.
		/// </summary>
		public void savexiangguan()
		{try{
		
		conn=start();
		string sql="select count(*) as id from text where text=@text";
		SqlCommand	comm = new SqlCommand(sql,conn);
		comm.Parameters.Add(new SqlParameter("@text",keyword));
		SqlDataReader dr=comm.ExecuteReader();
		string chk="";
		while(dr.Read())
			chk=dr["id"].ToString();
		dr.Close();
		if(chk=="0")
		{
		string strs;
	strs="insert into text (text,date,hot) values(@text,'"+DateTime.Now.ToString()+"',"+"'1')";
		comm.CommandText=strs;
		comm.ExecuteNonQuery();
		}
		conn.Close();
	}
		catch
		{RelatedLabel.Text="错误";}
		
		}
		/// <summary>
		/// Scans every stored search and keeps at most ten whose similarity to the keyword is above
		/// 50 percent, starting a new table row after every fifth link.
		/// </summary>
		public void listxiangguan()
		{
			
			try{
				string related="";int shown=0;
				conn=start();
				string sql="select * from text ";
				SqlCommand	comm = new SqlCommand(sql,conn);
				SqlDataReader dr=comm.ExecuteReader();
				while(dr.Read()&&shown<=9)
				{if(CalculateMatchPercent(keyword,dr["text"].ToString())<=50)
				{}
				else
				{
				
				string text=dr["text"].ToString();
				related=related+"<td class='f10'><a href=\""+Server.HtmlEncode("se.aspx?a=1&keyword="+Server.UrlEncode(text))+"\">"+Server.HtmlEncode(text)+"</a></td>";
				shown++;
				if(shown%5==0)
					related=related+"</tr><tr>";
				}
				}
				related=related+"</tr>";
				RelatedLabel.Text=related;
				dr.Close();
				conn.Close();
			}
			catch
			{
				RelatedLabel.Text="暂无相关搜索";
			}
		
		}
		public void search()
		{
		
			

			
			listxiangguan() ;
			
			
			int ct=0;
			int tableIndex=getcrserver();
			int offset=getoffset();
			
			int fromFirstPage=0;

			int pg=getcrpage();
			int i=0;
			getdatatable();//取得datatable数据
			string lk="se.aspx?page="+pg+"&server="+tableIndex+"&offset="+offset+"&keyword="+Server.UrlEncode(keyword)+"&p="+PageMultiplier+"&opor="+Server.UrlEncode(OperatorParam);
			while(ct<10)
			{
				
				// needed is the number of rows still missing; it becomes the page size for this
				// table.
				int needed=10-ct;
				PageRows =CreateSource(constring[tableIndex],tb[tableIndex],pg,needed,offset);
					for(int i1=0;i1<PageRows.Rows.Count;i1++)
					{
						Results[i,0]=PageRows.Rows[i1]["con"].ToString();
						Results[i,1]=PageRows.Rows[i1]["tit"].ToString();
						Results[i,2]=PageRows.Rows[i1]["url"].ToString();
						Results[i,3]=PageRows.Rows[i1]["dt"].ToString();
						Results[i,4]=tbid[tableIndex];
						Results[i,5]=PageRows.Rows[i1]["id"].ToString();
						i++;
					}
					ct=ct+PageRows.Rows.Count;
				
			
				
				// Once a table runs short, the following tables are read from page 1, starting at
				// offset.
				if(ct<10)
				{pg=1;fromFirstPage=1;}
				// offset ends up as the number of rows already used from the last table. Example:
				// table 0 gives 4 rows, so offset becomes 10. Table 1 is then read at offset 10,
				// treated as 0, for 6 rows, and offset becomes 6. The next link then resumes table
				// 1 at row 6.
				switch(offset)
				{
				case 0:
					offset=needed;
					break;
				case 10:
					offset=needed;
					break;
				default:
					if(fromFirstPage==1)
						offset=needed;
					break;
				}
				tableIndex++;
			
				// The walk stops after the last active table even if fewer than ten rows were
				// found.
				if(tableIndex>constring.Length-1)
				{break;}
			}
			// With fromFirstPage 0, all rows came from one table at the current page, so the link
			// advances the page; otherwise it restarts at page 1 with the carried offset. Both
			// links point at the last table used.
			if(fromFirstPage==0)
			{
				string nextPage;
				nextPage="se.aspx?page="+(getcrpage()+1)+"&server="+(tableIndex-1)+"&offset="+offset+"&keyword="+Server.UrlEncode(keyword)+"&p="+(PageMultiplier+1)+"&opor="+Server.UrlEncode(OperatorParam);
				
			NextPageLabel.Text="<a href=\""+Server.HtmlEncode(nextPage)+"\">下一页</a>";
			}
			else
			{
				string nextPage;
				nextPage="se.aspx?page=1&server="+(tableIndex-1)+"&offset="+offset+"&keyword="+Server.UrlEncode(keyword)+"&p="+(PageMultiplier+1)+"&opor="+Server.UrlEncode(OperatorParam);
				
				NextPageLabel.Text="<a href=\""+Server.HtmlEncode(nextPage)+"\">下一页</a>";
			}
		
			 string links="";
			try
			{
		// Each visited page number is added to Session["lk"] once; if the session value was never
		// set, ToString throws and the catch starts it empty.
		links=Session["lk"].ToString();
			if(links.IndexOf(Server.HtmlEncode(lk))==-1)
		Session["lk"]=links+"&nbsp;<a href=\""+Server.HtmlEncode(lk)+"\">"+PageMultiplier+"</a>&nbsp;";
			
				SessionLinksLabel.Text=Session["lk"].ToString();
			}
			
			catch
			{
				Session["lk"]="";
			}

		}


/// <summary>
/// Gives the percentage of x's non-space characters, repeats included, that occur anywhere in y,
/// relative to x's length. Example: x "abc" and y "cbz" give 2*100/3 = 66.
/// </summary>
public static int CalculateMatchPercent(String x,String y)
		{


			x=x.Replace(" ","");
			y=y.Replace(" ","");
			
			return CountSharedChars(x,y)*100/x.Length;

		}
		private static int CountSharedChars(String x,String y)
		{
			System.Collections.IEnumerator ie;
			 ie = x.GetEnumerator();
			int i=0;int ct=0;
			while(ie.MoveNext())
			{i++;
				int chk=y.IndexOf(ie.Current.ToString());
				if(chk>=0)
					ct++;
			}
		
			return ct;
		}


	

		
	}
}
