-- Order Controller database schema (SQLite). Create a database with:
--   sqlite3 DB/OrderController.db < sql/schema.sql
-- Tables first, then their fixed rows, then views, then the triggers that fill
-- T_LAST_UPDATE_INFO through the TimeStamp() and IsEnableTrigger() functions that the programs
-- register (009 SQLiteConfig.cs); rows inserted here come before the triggers exist.

pragma user_version = 1;

-- ===== Base: settings, errors, change tracking (009, 011, 016) =====

create table T_APP_CONFIG (
    CONFIG_ID text primary key not null,
    VALUE text
);

create table T_ERROR_INFO (
    PRINTER_ID integer not null,
    ERROR_ID integer not null,
    ERROR_SUB_ID integer not null default 0,
    ERROR_OCCURRED_TIME datetime not null,
    ERROR_LEVEL integer not null,
    ERROR_STATUS_ID integer not null,
    PRINTER_NAME text,
    ERROR_CODE text,
    ERROR_SUB_CODE text,
    FATAL_ERROR_CODE text,
    ERROR_MESSAGE_1 text,
    ERROR_MESSAGE_2 text,
    ERROR_MESSAGE_3 text,
    THIRD_PARTY_CARTRIDGE text,
    BUTTON_CAPTION text,
    BUTTON_FOCUS_INDEX integer not null default 0,
    BUTTON_REPLY_ACTION text,
    BUTTON_REPLY_CODE text,
    BUTTON_REPLY integer,
    OPTION text,
    primary key (PRINTER_ID, ERROR_ID, ERROR_SUB_ID, ERROR_OCCURRED_TIME)
);

-- One row a watched table: the kind of its last change (OrderDBAccessor.UpdateType) and when.
create table T_LAST_UPDATE_INFO (
    TABLE_NAME text primary key not null,
    UPDATE_TYPE integer not null default 0,
    LAST_UPDATE_TIME datetime not null default '2000-01-01 00:00:00.000'
);

insert into T_LAST_UPDATE_INFO(TABLE_NAME) values('T_ERROR_INFO');

-- ===== Triggers =====

create trigger TR_T_ERROR_INFO_INSERT after insert on T_ERROR_INFO when IsEnableTrigger()
begin
    update T_LAST_UPDATE_INFO set UPDATE_TYPE = 1, LAST_UPDATE_TIME = TimeStamp() where TABLE_NAME = 'T_ERROR_INFO';
end;
create trigger TR_T_ERROR_INFO_UPDATE after update on T_ERROR_INFO when IsEnableTrigger()
begin
    update T_LAST_UPDATE_INFO set UPDATE_TYPE = 2, LAST_UPDATE_TIME = TimeStamp() where TABLE_NAME = 'T_ERROR_INFO';
end;
create trigger TR_T_ERROR_INFO_DELETE after delete on T_ERROR_INFO when IsEnableTrigger()
begin
    update T_LAST_UPDATE_INFO set UPDATE_TYPE = 3, LAST_UPDATE_TIME = TimeStamp() where TABLE_NAME = 'T_ERROR_INFO';
end;
