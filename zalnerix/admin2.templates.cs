namespace zalnerix
{
    using System;
    using System.Collections.Specialized;
    using System.Configuration;
    using System.Data.SqlClient;
    using System.IO;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;

    public partial class admin2 : Page
    {
        public void bt_tb_10(object src, CommandEventArgs e)
        {
            SqlDataReader reader;
            string nodeid = this.mainspider.Text;
            NameValueCollection settings = ConfigurationSettings.AppSettings;
            string strconn = settings["con"];
            SqlConnection con = new SqlConnection(strconn);
            con.Open();
            SqlCommand cmd = new SqlCommand();
            cmd.Connection = con;
            cmd.Parameters.AddWithValue("@nodeid", nodeid);
            string sql = "";
            if (this.getmode() != StringDecoder.DecodeString("", 518630931))
            {
                sql = StringDecoder.DecodeString("", 1776608270) + "@nodeid";
                cmd.CommandText = sql;
                reader = cmd.ExecuteReader();
                string state = "";
                int i = 0;
                while (reader.Read())
                {
                    i++;
                    state = reader[StringDecoder.DecodeString("", 947385263)].ToString();
                }
                reader.Close();
                if (i == 0)
                {
                    this.ErrorMessage = "数据库没有该节点所要求的信息, 请检查节点名称是否有误!";
                    con.Close();
                    this.ListResult = this.list();
                    return;
                }
                if (state == StringDecoder.DecodeString("", 964744938))
                {
                    this.ErrorMessage = StringDecoder.DecodeString("", 836228089);
                    con.Close();
                    this.ListResult = this.list();
                    return;
                }
                sql = StringDecoder.DecodeString("", 924637660) + "@nodeid";
                cmd.CommandText = sql;
                cmd.ExecuteNonQuery();
            }
            string total = this.ltot.Text;
            sql = StringDecoder.DecodeString("", 797435060) + total + StringDecoder.DecodeString("", 1899905240) + this.getid();
            cmd.CommandText = sql;
            cmd.ExecuteNonQuery();
            if (this.getmode() != StringDecoder.DecodeString("", 783416292))
            {
                string field1 = "";
                string field2 = "";
                string field3 = "";
                string field4 = "";
                string field5 = "";
                sql = StringDecoder.DecodeString("", 11146725) + this.getid();
                cmd.CommandText = sql;
                reader = cmd.ExecuteReader();
                while (reader.Read())
                {
                    field1 = reader[StringDecoder.DecodeString("", 486049666)].ToString();
                    field2 = reader[StringDecoder.DecodeString("", 956346386)].ToString();
                    field3 = reader[StringDecoder.DecodeString("", 918468364)].ToString();
                    field4 = reader[StringDecoder.DecodeString("", 370869324)].ToString();
                    field5 = reader[StringDecoder.DecodeString("", 1219779660)].ToString();
                }
                reader.Close();
                sql = StringDecoder.DecodeString("", 2024668893) + field2
                    + StringDecoder.DecodeString("", 808495521) + field5
                    + StringDecoder.DecodeString("", 1792525604) + field3
                    + StringDecoder.DecodeString("", 217086329) + field4
                    + StringDecoder.DecodeString("", 1379046096) + field1
                    + StringDecoder.DecodeString("", 1482469873) + "@nodeid";
                cmd.CommandText = sql;
                cmd.ExecuteNonQuery();
            }
            con.Close();
            this.ListResult = this.list();
        }

        public void bt_tb_11(object src, CommandEventArgs e)
        {
            SqlConnection connect = null;
            try
            {
                string field1 = "";
                string field2 = "";
                string field3 = "";
                string field4 = "";
                string field5 = "";
                string strconnect = ConfigurationSettings.AppSettings["con"];
                connect = new SqlConnection(strconnect);
                connect.Open();
                SqlCommand command = new SqlCommand();
                command.Connection = connect;
                string sql = StringDecoder.DecodeString("", 1081100494) + this.getid();
                command.CommandText = sql;
                SqlDataReader dr = command.ExecuteReader();
                while (dr.Read())
                {
                    field1 = dr[StringDecoder.DecodeString("", 2138800685)].ToString();
                    field2 = dr[StringDecoder.DecodeString("", 1720846790)].ToString();
                    field3 = dr[StringDecoder.DecodeString("", 1218241188)].ToString();
                    field4 = dr[StringDecoder.DecodeString("", 214048654)].ToString();
                    field5 = dr[StringDecoder.DecodeString("", 1860408035)].ToString();
                }
                dr.Close();
                string spiderText = this.spiderid.Text;
                sql = StringDecoder.DecodeString("", 19869335) + spiderText
                    + StringDecoder.DecodeString("", 996493165) + field2
                    + StringDecoder.DecodeString("", 1378862810) + field5
                    + StringDecoder.DecodeString("", 304869884) + field3
                    + StringDecoder.DecodeString("", 189428602) + field4
                    + StringDecoder.DecodeString("", 1357195480) + field1
                    + StringDecoder.DecodeString("", 247879989);
                command.CommandText = sql;
                command.ExecuteNonQuery();
                connect.Close();
                this.ErrorMessage = "ok";
            }
            catch (Exception ex)
            {
                if (connect != null) connect.Close();
                this.ErrorMessage = "批处理模板时发生错误。<br>" + ex.Message;
            }
            this.ListResult = this.list();
        }

        public void bt_tb_2(object src, CommandEventArgs e)
        {
            SqlConnection conn = null;
            try
            {
                string field1 = "";
                string field2 = "";
                string field3 = "";
                string field4 = "";
                string field5 = "";
                string source = ConfigurationSettings.AppSettings["con"];
                conn = new SqlConnection(source);
                conn.Open();
                SqlCommand com = new SqlCommand();
                com.Connection = conn;
                com.CommandText = StringDecoder.DecodeString("", 1375214080) + this.getid();
                SqlDataReader dr = com.ExecuteReader();
                while (dr.Read())
                {
                    field1 = dr[StringDecoder.DecodeString("", 1234589884)].ToString();
                    field2 = dr[StringDecoder.DecodeString("", 1598783688)].ToString();
                    field3 = dr[StringDecoder.DecodeString("", 197508991)].ToString();
                    field4 = dr[StringDecoder.DecodeString("", 460411668)].ToString();
                    field5 = dr[StringDecoder.DecodeString("", 729565409)].ToString();
                }
                dr.Close();
                conn.Close();
                string target = StringDecoder.DecodeString("", 1102002290) + field2
                    + StringDecoder.DecodeString("", 1225711401) + field5
                    + StringDecoder.DecodeString("", 1955599601) + field3
                    + StringDecoder.DecodeString("", 413662794) + field4
                    + StringDecoder.DecodeString("", 2059700092);
                conn = new SqlConnection(target);
                conn.Open();
                string[] names = this.CountBox.Text.Split(new char[] { '|' });
                string contentstr = "";
                string path = base.Server.MapPath(StringDecoder.DecodeString("", 1859890050)) + "\\contents\\model.txt";
                StreamReader reader = new StreamReader(path);
                try
                {
                    contentstr = reader.ReadToEnd().Replace("{1}", names[0]).Replace("{2}", names[1]).Replace("{3}", names[2]);
                }
                finally
                {
                    if (reader != null)
                    {
                        reader.Dispose();
                    }
                }
                com.Connection = conn;
                com.CommandText = contentstr;
                com.ExecuteNonQuery();
                conn.Close();
                conn = new SqlConnection(source);
                conn.Open();
                com.Connection = conn;
                contentstr = StringDecoder.DecodeString("", 1378149011) + names[0]
                    + StringDecoder.DecodeString("", 186863891) + field2
                    + StringDecoder.DecodeString("", 1812660645) + field5
                    + StringDecoder.DecodeString("", 896657107) + field3
                    + StringDecoder.DecodeString("", 118827500) + field4
                    + StringDecoder.DecodeString("", 1721719918);
                com.CommandText = contentstr;
                com.ExecuteNonQuery();
                conn.Close();
                this.ErrorMessage = "该模板已经更改成功";
            }
            catch (Exception exception)
            {
                if (conn != null) conn.Close();
                this.ErrorMessage = "更改模板时发生错误。<br>" + exception.Message;
            }
            this.ListResult = this.list();
        }

        public void bt_tb_3(object src, CommandEventArgs e)
        {
            SqlConnection connect = null;
            try
            {
                string[] parts = this.CountBox.Text.Split(new char[] { '|' });
                string target = StringDecoder.DecodeString("", 286140860) + parts[0]
                    + StringDecoder.DecodeString("", 694937476) + parts[1]
                    + StringDecoder.DecodeString("", 1713041349) + parts[3]
                    + StringDecoder.DecodeString("", 725309602);
                connect = new SqlConnection(target);
                connect.Open();
                SqlCommand command = new SqlCommand();
                string sql = StringDecoder.DecodeString("", 1118239294) + parts[2] + StringDecoder.DecodeString("", 445633064) + this.file.Text;
                command.Connection = connect;
                command.CommandText = sql;
                command.ExecuteNonQuery();
                string path = base.Server.MapPath("modelall.txt") + StringDecoder.DecodeString("", 1284086762);
                using (StreamReader reader = new StreamReader(path))
                {
                    sql = reader.ReadToEnd().Replace("{1}", parts[4]).Replace("{2}", parts[5]).Replace("{3}", parts[6]);
                }
                sql = StringDecoder.DecodeString("", 1374022120) + parts[2] + StringDecoder.DecodeString("", 2074831541) + sql;
                command.CommandText = sql;
                command.ExecuteNonQuery();
                connect.Close();
                connect = new SqlConnection(ConfigurationSettings.AppSettings["con"]);
                connect.Open();
                command.Connection = connect;
                sql = StringDecoder.DecodeString("", 398459259) + parts[4]
                    + StringDecoder.DecodeString("", 2048261600) + parts[0]
                    + StringDecoder.DecodeString("", 1902611242) + parts[2]
                    + StringDecoder.DecodeString("", 1880817205) + parts[1]
                    + StringDecoder.DecodeString("", 1893987397) + parts[3]
                    + StringDecoder.DecodeString("", 1281181085);
                command.CommandText = sql;
                command.ExecuteNonQuery();
                connect.Close();
                this.ErrorMessage = "修改成功";
            }
            catch (Exception exception)
            {
                if (connect != null) connect.Close();
                this.ErrorMessage = "更改模板时发生错误。<br>" + exception.Message;
            }
            this.ListResult = this.list();
        }
    }
}
