-- Creates, in the PostgreSQL database the Oracle and DB2 replacements use, the Oracle dictionary names the code
-- queries, as views over PostgreSQL's catalog: tabs (the user's tables) and all_tab_columns (their columns).
create or replace view tabs as
    select table_name::text as table_name
    from information_schema.tables
    where table_schema = current_schema() and table_type = 'BASE TABLE';

create or replace view all_tab_columns as
    select table_schema::text as owner, table_name::text as table_name, column_name::text as column_name,
           data_type::text as data_type, ordinal_position::integer as column_id
    from information_schema.columns
    where table_schema not in ('pg_catalog', 'information_schema');
