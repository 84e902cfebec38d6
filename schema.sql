-- The site's tables in their plainest form, loaded into a new data directory by ./start
-- (catalog "spider", the one web.config names). Data tables named by datatable rows live in
-- the catalog their row names: see README.
create table i_spider (ip text, allowday integer, status integer);
create table e_ip (ip text, name text, time text, runtime text, info text, version text, status text);
create table user2 (L_user1_id integer, D_useyear text, D_usemonth text, D_useday text, D_usetime text,
  N_lastuser text, N_user integer, user_account text, user_name text, A_useitem text, email text, URL text,
  country text, skill1 text, skill2 text, skill3 text, table_format text, data_format text, form_format text,
  user_function text, user_memo text);
create table user1 (L_user1_id integer, user_account text, user_name text);
create table replys2 (L_replyid integer, n_user2 integer, reply_email text, reply_name text, reply_date text,
  cooperate text, reply_message text);
create table ask (Aid integer primary key, title text, asker text, content text, askdate text, price text, hot text);
create table datatable (id integer primary key, host text, db text, username text, pass text, tablename text,
  dt text, isa text);
create table text (text text, date text, hot text);
create table tasktable (tid integer);
create table list (url text, tid integer, le text);
