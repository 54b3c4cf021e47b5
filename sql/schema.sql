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

insert into T_LAST_UPDATE_INFO(TABLE_NAME) values('T_APP_CONFIG'), ('T_APP_UTILITY'), ('T_BACK_PRINT'), ('T_COLOR_CORRECTION'), ('T_ERROR_INFO'), ('T_IMAGE'), ('T_ORDER'), ('T_PRESET_INFO'), ('T_PRINTER_INFO');

-- ===== Lookups (values of DBValue / ConfigTableAdapter enums) =====

create table T_ORDER_STATUS (
    ORDER_STATUS_ID integer primary key,
    ORDER_STATUS_NAME text not null
);
insert into T_ORDER_STATUS values(0, 'None'), (1, 'Registration'), (2, 'Hold'), (3, 'Processing'), (4, 'Printed'), (5, 'Canceled'), (6, 'Error');

create table T_IMAGE_STATUS (
    IMAGE_STATUS_ID integer primary key,
    IMAGE_STATUS_NAME text not null
);
insert into T_IMAGE_STATUS values(0, 'Waiting'), (1, 'Ready'), (2, 'Printing'), (3, 'Printed'), (4, 'Error');

create table T_PRINT_QUALITY (
    PRINT_QUALITY_ID integer primary key,
    PRINT_QUALITY_NAME text
);
insert into T_PRINT_QUALITY values(1, 'Standard'), (2, 'Quality'), (3, 'Fast');

create table T_INDEX_FRAME_TYPE (
    INDEX_FRAME_TYPE_ID integer primary key,
    INDEX_FRAME_TYPE_NAME text not null
);
insert into T_INDEX_FRAME_TYPE values(1, 'Frame 1'), (2, 'Frame 2'), (3, 'Frame 3'), (4, 'Frame 4'), (5, 'Frame 5');

-- Paper surfaces; PRINT_QUALITY_ID and BACK_PRINT_ID are comma lists of the ones a surface allows.
create table T_PAPER_TYPE (
    PAPER_TYPE_ID integer primary key,
    PAPER_TYPE_NAME text not null,
    MEDIA_ID integer,
    PRINT_QUALITY_ID text,
    BACK_PRINT_ID text
);
insert into T_PAPER_TYPE(PAPER_TYPE_ID, PAPER_TYPE_NAME, PRINT_QUALITY_ID, BACK_PRINT_ID) values(1, 'Glossy', '1,2', '1'), (2, 'Luster', '1,2', '1'), (3, 'Matte', '1,2', '1');

-- Paper widths. SIZE is the width in micrometres; PAPER_SIZE_MM and PAPER_SIZE_INCH are the shown
-- values in thousandths of a millimetre and of an inch.
create table T_PAPER_SIZE (
    PAPER_SIZE_ID integer primary key,
    PAPER_SIZE_NAME text,
    SIZE integer not null,
    PAPER_SIZE_MM integer not null,
    PAPER_SIZE_INCH integer not null
);
insert into T_PAPER_SIZE values
    (1, '3.5in', 88900, 88900, 3500), (2, '4in', 101600, 101600, 4000), (3, '5in', 127000, 127000, 5000),
    (4, '6in', 152400, 152400, 6000), (5, '8in', 203200, 203200, 8000), (6, '210mm', 210000, 210000, 8268);

-- Paper lengths in the same units; row 0 is the shortest and row -1 the longest length allowed.
create table T_PAPER_LENGTH (
    PAPER_LEN_ID integer primary key,
    LENGTH integer not null,
    LEN_MM integer not null,
    LEN_INCH integer not null
);
insert into T_PAPER_LENGTH values
    (0, 88900, 88900, 3500), (-1, 1000000, 1000000, 39370),
    (1, 88900, 88900, 3500), (2, 101600, 101600, 4000), (3, 127000, 127000, 5000), (4, 152400, 152400, 6000),
    (5, 177800, 177800, 7000), (6, 203200, 203200, 8000), (7, 254000, 254000, 10000), (8, 304800, 304800, 12000);

-- Back-print formats: VALUE and VALUE2 are comma lists of BackPrintElement values (lines 1 and 2);
-- EditBpuFormat edits line 2 as one element, 0 (none) when empty.
-- Row 0 is the template a cleared format takes; frozen rows are fixed and not exported.
create table T_BACK_PRINT (
    BACK_PRINT_ID integer primary key,
    NAME text,
    VALUE text,
    VALUE2 text,
    FROZEN_FLG integer not null default 0
);
insert into T_BACK_PRINT values(0, 'Format', '1,3', '0', 0), (1, 'Order ID and index', '1,3', '0', 1), (2, 'Format 2', '1,2', '0', 0), (3, 'Format 3', '1', '0', 0);

-- Colour corrections: rows with a NAME are presets, rows without are one image's correction.
-- Row 0 is the template a cleared preset takes.
create table T_COLOR_CORRECTION (
    CORRECTION_ID integer primary key,
    NAME text,
    FAVORITE integer not null default 0,
    CYAN integer not null default 0,
    MAGENTA integer not null default 0,
    YELLOW integer not null default 0,
    BLACK integer not null default 0,
    APF_FLG integer not null default 0,
    APF_MODE integer not null default 0,
    APF_LEVEL integer not null default 0,
    COLOR_MODE integer not null default 0,
    NOIZE_LEVEL integer not null default 0,
    FLESH_LEVEL integer not null default 0,
    SHARPNESS integer not null default 0,
    BRIGHTNESS integer not null default 0,
    CONTRAST integer not null default 0,
    SATURATION integer not null default 0,
    SMALL_FACE integer not null default 0,
    WHITENING integer not null default 0,
    SLIM integer not null default 0
);
insert into T_COLOR_CORRECTION(CORRECTION_ID, NAME) values(0, 'Preset'), (1, 'Standard');

-- ===== Printers =====

create table T_PRINTER_MODEL_INFO (
    PRINTER_MODEL_NAME text primary key not null,
    SELECTABLE_WIDTH text,
    SELECTABLE_LENGTH text,
    PAPER_TYPES text,
    MIN_WIDTH integer,
    MAX_WIDTH integer,
    MIN_LENGTH integer,
    MAX_LENGTH integer
);
insert into T_PRINTER_MODEL_INFO values('FileSave', null, null, '1,2,3', 1, 6, 0, -1);

-- STATUS is DBValue.PrinterStat and PRINTER_TYPE DBValue.PrinterType; ORDER_ID and TASK_ID are the
-- order a printer is working on. Printer 1 is the file-save printer.
create table T_PRINTER_INFO (
    PRINTER_ID integer primary key,
    PRINTER_NAME text not null,
    PRINTER_MODEL_NAME text,
    STATUS integer not null default 0,
    PRINTER_TYPE integer not null default 0,
    ORDER_ID integer,
    TASK_ID integer,
    INK_REMAINING text,
    PAPER_REMAINING text
);
insert into T_PRINTER_INFO(PRINTER_ID, PRINTER_NAME, PRINTER_MODEL_NAME, STATUS, PRINTER_TYPE) values(1, 'File', 'FileSave', 3, 1);

-- ===== Presets, orders and images =====

-- Sizes and margins are in micrometres. PAPER_WIDTH and PAPER_LENGTH are null unless the paper is
-- fixed. INDEX_PRINT: 0 none, 1 index sheets in this order, 2 in a divided order.
create table T_PRESET_INFO (
    PRESET_ID integer primary key,
    PRESET_NAME text not null,
    PRINTER_MODEL_NAME text,
    PRINT_METHOD integer not null default 0,
    PRIORITY integer not null default 0,
    PRINT_WIDTH integer not null,
    PRINT_LENGTH integer not null,
    PAPER_WIDTH integer,
    PAPER_LENGTH integer,
    PAPER_TYPE_ID integer not null default 1,
    PRINT_QUALITY_ID integer not null default 1,
    BACK_PRINT_ID integer not null default 1,
    AUTO_FIT_PRINT integer not null default 0,
    AUTO_FIT_PRINT_MIN_LENGTH integer not null default 0,
    AUTO_FIT_PRINT_MAX_LENGTH integer not null default 0,
    PRINT_MARGIN_LEFT integer not null default 0,
    PRINT_MARGIN_TOP integer not null default 0,
    PRINT_MARGIN_RIGHT integer not null default 0,
    PRINT_MARGIN_BOTTOM integer not null default 0,
    PAPER_MARGIN_LEFT integer not null default 0,
    PAPER_MARGIN_TOP integer not null default 0,
    PAPER_MARGIN_RIGHT integer not null default 0,
    PAPER_MARGIN_BOTTOM integer not null default 0,
    PRINT_MARGIN_COLOR text not null default '#FFFFFFFF',
    PRINT_POS_X integer not null default 2,
    PRINT_POS_Y integer not null default 2,
    INDEX_PRINT integer not null default 0,
    INDEX_COLUMN integer not null default 5,
    INDEX_ROW integer not null default 6,
    INDEX_FRAME_TYPE_ID integer not null default 1,
    DIVISION integer not null default 0,
    INDEX_DIVISION_PRESET_ID integer,
    ORDER_SHEET integer not null default 0,
    AUTO_ROTATION integer not null default 1,
    ICC_PROFILE_FLG integer not null default 0,
    ICC_PROFILE_PATH text,
    DATA_INF text,
    DATA_INF_EX text,
    PRICE real not null default 0,
    INDEX_PRICE real not null default 0,
    MEDIA_PRICE real not null default 0
);
insert into T_PRESET_INFO(PRESET_ID, PRESET_NAME, PRINTER_MODEL_NAME, PRINT_WIDTH, PRINT_LENGTH) values(1, 'L', 'FileSave', 88900, 127000);

-- ORDER_STATUS_ID is DBValue.OrderStat and SUB_STATUS_ID DBValue.OrderSubStat. PARENT_ORDER is the
-- order a reprint or division came from. PRINTER_ID -1 lets the print engine choose.
create table T_ORDER (
    ORDER_ID integer primary key,
    ORDER_NAME text,
    ORDER_STATUS_ID integer not null default 1,
    SUB_STATUS_ID integer,
    PARENT_ORDER integer,
    PRESET_ID integer not null,
    PRINTER_ID integer not null default -1,
    PRINT_METHOD_FLG integer not null default 0,
    PRIORITY integer not null default 0,
    COMMENT text,
    RECEPTION_TIME datetime not null,
    PRINT_START_TIME datetime,
    PRINT_END_TIME datetime,
    MEDIA_NUM integer not null default 0
);

-- One row an image of an order; index sheets are rows too (PRINT_TYPE 1). PATH is relative to the
-- OrderDataFolder setting. IMAGE_STATUS_ID is DBValue.ImageStat; OFFSET_X..ANGLE are the trimming.
create table T_IMAGE (
    ORDER_ID integer not null references T_ORDER(ORDER_ID) on delete cascade,
    IMAGE_NO integer not null,
    CONTACT_NO integer not null default 0,
    NAME text,
    PATH text,
    PRINT_TYPE integer not null default 0,
    PRINT integer not null default 1,
    PRINT_NUM integer not null default 1,
    PRINTED_NUM integer not null default 0,
    IMAGE_STATUS_ID integer not null default 0,
    PRINTER_ID integer,
    TASK_ID integer,
    PAGE_ID integer,
    MEDIA_WRITING_STATUS integer not null default 0,
    CORRECTION_ID integer,
    FRONT_PRINT_FLG integer not null default 0,
    REDEYE_POS text,
    ROTATE integer not null default 0,
    OFFSET_X real not null default 0,
    OFFSET_Y real not null default 0,
    SCALE real not null default 0,
    ANGLE real not null default 0,
    IMAGE_WIDTH integer not null default 0,
    IMAGE_HEIGHT integer not null default 0,
    FILE_SIZE integer not null default 0,
    IMAGE_DATETIME datetime,
    PICTURE_COMMENT text,
    DPOF_COMMENT text,
    primary key (ORDER_ID, IMAGE_NO)
);

-- Flags between the programs: 1 AppCommunication, 2 AppTrigger (DBValue.AppUtilityID).
create table T_APP_UTILITY (
    UTILITY_ID integer primary key,
    VALUE integer not null default 0
);
insert into T_APP_UTILITY values(1, 0), (2, 0);

insert into T_APP_CONFIG values('DefaultPresetID', '1'), ('DefaultColorCollectionID', '1'), ('OrderDataFolder', 'C:\OrderData');

-- ===== 004 OrderController: order list, printed orders, presets, sales summary =====

-- What a preset makes besides its prints: FAVORITE marks it for the search in order entry,
-- PHOTO_PRINT whether it prints the photos, MEDIA_SAVE_TYPE_ID (DBValue.MediaSaveType, 0 none)
-- whether the photos go to a medium, PRINT_TIME the seconds one print takes (delivery times).
alter table T_PRESET_INFO add column FAVORITE integer not null default 0;
alter table T_PRESET_INFO add column PHOTO_PRINT integer not null default 1;
alter table T_PRESET_INFO add column MEDIA_SAVE_TYPE_ID integer not null default 0;
alter table T_PRESET_INFO add column PRINT_TIME integer not null default 0;

-- The text printed on the front of an image (FRONT_PRINT_FLG 1), e.g. the DPOF date.
alter table T_IMAGE add column FRONT_PRINT text;


-- Correction presets are the named rows 1..100 (editcorrect's limit), edited in place; 2..100
-- start as row 0, the template a cleared preset takes.
insert into T_COLOR_CORRECTION(CORRECTION_ID, NAME)
    with recursive n(i) as (select 2 union all select i + 1 from n where i < 100) select i, 'Preset' from n;

-- Presets are the rows 1..300 (a DPOF print channel names one), edited in place; 2..300 start as
-- copies of preset 1.
insert into T_PRESET_INFO(PRESET_ID, PRESET_NAME, PRINTER_MODEL_NAME, PRINT_WIDTH, PRINT_LENGTH)
    with recursive n(i) as (select 2 union all select i + 1 from n where i < 300) select i, 'Preset ' || i, 'FileSave', 88900, 127000 from n;

-- The open orders of the main window. ORDER_STATUS is MainWndOrderStatus: OrderStat 0..3 as they
-- are, Processing with a sub status s as 4 + s, Error as 7. DELIVERY_TIME is the seconds the
-- order's remaining prints take.
create view V_ORDER_LIST as
select o.ORDER_ID, o.ORDER_NAME, o.PARENT_ORDER, o.PRESET_ID, s.PRESET_NAME, o.COMMENT, o.PRIORITY, o.RECEPTION_TIME,
    case when o.ORDER_STATUS_ID = 6 then 7
         when o.ORDER_STATUS_ID = 3 and o.SUB_STATUS_ID is not null then 4 + o.SUB_STATUS_ID
         else o.ORDER_STATUS_ID end as ORDER_STATUS,
    o.PRINTER_ID, p.PRINTER_NAME, coalesce(p.PRINTER_TYPE, 0) as PRINTER_TYPE,
    s.PRINT_WIDTH, s.PRINT_LENGTH, t.PAPER_TYPE_NAME, s.MEDIA_SAVE_TYPE_ID, o.MEDIA_NUM,
    coalesce((select max(i.MEDIA_WRITING_STATUS) from T_IMAGE i where i.ORDER_ID = o.ORDER_ID), 0) as MEDIA_WRITING_STATUS,
    (select count(*) from T_IMAGE i where i.ORDER_ID = o.ORDER_ID and i.PRINT_TYPE = 0) as IMAGE_NUM,
    (select count(*) from T_IMAGE i where i.ORDER_ID = o.ORDER_ID and i.PRINT_TYPE = 0 and i.IMAGE_STATUS_ID >= 1) as READY,
    s.PRINT_TIME * (select coalesce(sum(max(i.PRINT_NUM - i.PRINTED_NUM, 0)), 0) from T_IMAGE i where i.ORDER_ID = o.ORDER_ID and i.PRINT_TYPE >= 0) as DELIVERY_TIME,
    o.PRINT_START_TIME
from T_ORDER o
join T_PRESET_INFO s on s.PRESET_ID = o.PRESET_ID
left join T_PRINTER_INFO p on p.PRINTER_ID = o.PRINTER_ID
left join T_PAPER_TYPE t on t.PAPER_TYPE_ID = s.PAPER_TYPE_ID
where o.ORDER_STATUS_ID not in (4, 5);

-- Printed and cancelled orders (the printed-order screen). REPRINT is the screen's own mark.
create view V_PRINTED_ORDER_LIST as
select o.ORDER_ID, o.ORDER_NAME, o.PRESET_ID, 0 as REPRINT, o.PRINT_METHOD_FLG, s.PRESET_NAME,
    s.INDEX_COLUMN, s.INDEX_ROW, s.INDEX_PRINT, s.DIVISION, s.INDEX_DIVISION_PRESET_ID,
    o.ORDER_STATUS_ID, o.COMMENT, o.RECEPTION_TIME, o.PRINT_END_TIME, o.MEDIA_NUM
from T_ORDER o
join T_PRESET_INFO s on s.PRESET_ID = o.PRESET_ID
where o.ORDER_STATUS_ID in (4, 5);

-- ===== 001 Imaging: one image's settings (ImageSourceControllerUtilities.GetParam) =====

-- Where the printer takes the paper and which side it prints (compared with the judgement's
-- PrintSettingPaperSide / PrintSettingPickMode FRONT: front printing is off for FRONT).
alter table T_PRESET_INFO add column PAPER_SIDE integer not null default 0;
alter table T_PRESET_INFO add column PICK_MODE integer not null default 0;

-- An image with its colour correction and its order's preset: what the judgement, the print
-- engine and the index sheets build an image from.
create view V_ORDER_CORRECTION as
select i.*,
    s.PRINT_WIDTH, s.PRINT_LENGTH, s.PAPER_WIDTH, s.PAPER_LENGTH, s.AUTO_FIT_PRINT,
    s.AUTO_FIT_PRINT_MIN_LENGTH, s.AUTO_FIT_PRINT_MAX_LENGTH,
    s.PRINT_MARGIN_LEFT, s.PRINT_MARGIN_TOP, s.PRINT_MARGIN_RIGHT, s.PRINT_MARGIN_BOTTOM,
    s.PAPER_MARGIN_LEFT, s.PAPER_MARGIN_TOP, s.PAPER_MARGIN_RIGHT, s.PAPER_MARGIN_BOTTOM,
    s.PRINT_POS_X, s.PRINT_POS_Y, s.PAPER_SIDE, s.PICK_MODE,
    c.CYAN, c.MAGENTA, c.YELLOW, c.BLACK, c.APF_FLG, c.APF_MODE, c.APF_LEVEL, c.COLOR_MODE,
    c.NOIZE_LEVEL, c.FLESH_LEVEL, c.SHARPNESS, c.BRIGHTNESS, c.CONTRAST, c.SATURATION,
    c.SMALL_FACE, c.WHITENING, c.SLIM
from T_IMAGE i
join T_ORDER o on o.ORDER_ID = i.ORDER_ID
join T_PRESET_INFO s on s.PRESET_ID = o.PRESET_ID
left join T_COLOR_CORRECTION c on c.CORRECTION_ID = i.CORRECTION_ID;

-- ===== 002 Judgement: the judgement's page and correction window =====

-- An image waits for judgement with IMAGE_STATUS_ID 0 in a held or processing order with
-- PRINT_METHOD_FLG set; judging it makes it ready (1). A judgement page shows 3 x 2 images; an
-- image is corrected in the normal window.
insert into T_APP_CONFIG values('JudgeFrameNum', '3,2'), ('CorrectionType', '1');

-- ===== Triggers =====

-- Each watched table: its last change (1 insert, 2 update, 3 delete) and when, in T_LAST_UPDATE_INFO.
create trigger TR_T_APP_CONFIG_INSERT after insert on T_APP_CONFIG when IsEnableTrigger()
begin
    update T_LAST_UPDATE_INFO set UPDATE_TYPE = 1, LAST_UPDATE_TIME = TimeStamp() where TABLE_NAME = 'T_APP_CONFIG';
end;
create trigger TR_T_APP_CONFIG_UPDATE after update on T_APP_CONFIG when IsEnableTrigger()
begin
    update T_LAST_UPDATE_INFO set UPDATE_TYPE = 2, LAST_UPDATE_TIME = TimeStamp() where TABLE_NAME = 'T_APP_CONFIG';
end;
create trigger TR_T_APP_CONFIG_DELETE after delete on T_APP_CONFIG when IsEnableTrigger()
begin
    update T_LAST_UPDATE_INFO set UPDATE_TYPE = 3, LAST_UPDATE_TIME = TimeStamp() where TABLE_NAME = 'T_APP_CONFIG';
end;
create trigger TR_T_APP_UTILITY_INSERT after insert on T_APP_UTILITY when IsEnableTrigger()
begin
    update T_LAST_UPDATE_INFO set UPDATE_TYPE = 1, LAST_UPDATE_TIME = TimeStamp() where TABLE_NAME = 'T_APP_UTILITY';
end;
create trigger TR_T_APP_UTILITY_UPDATE after update on T_APP_UTILITY when IsEnableTrigger()
begin
    update T_LAST_UPDATE_INFO set UPDATE_TYPE = 2, LAST_UPDATE_TIME = TimeStamp() where TABLE_NAME = 'T_APP_UTILITY';
end;
create trigger TR_T_APP_UTILITY_DELETE after delete on T_APP_UTILITY when IsEnableTrigger()
begin
    update T_LAST_UPDATE_INFO set UPDATE_TYPE = 3, LAST_UPDATE_TIME = TimeStamp() where TABLE_NAME = 'T_APP_UTILITY';
end;
create trigger TR_T_BACK_PRINT_INSERT after insert on T_BACK_PRINT when IsEnableTrigger()
begin
    update T_LAST_UPDATE_INFO set UPDATE_TYPE = 1, LAST_UPDATE_TIME = TimeStamp() where TABLE_NAME = 'T_BACK_PRINT';
end;
create trigger TR_T_BACK_PRINT_UPDATE after update on T_BACK_PRINT when IsEnableTrigger()
begin
    update T_LAST_UPDATE_INFO set UPDATE_TYPE = 2, LAST_UPDATE_TIME = TimeStamp() where TABLE_NAME = 'T_BACK_PRINT';
end;
create trigger TR_T_BACK_PRINT_DELETE after delete on T_BACK_PRINT when IsEnableTrigger()
begin
    update T_LAST_UPDATE_INFO set UPDATE_TYPE = 3, LAST_UPDATE_TIME = TimeStamp() where TABLE_NAME = 'T_BACK_PRINT';
end;
create trigger TR_T_COLOR_CORRECTION_INSERT after insert on T_COLOR_CORRECTION when IsEnableTrigger()
begin
    update T_LAST_UPDATE_INFO set UPDATE_TYPE = 1, LAST_UPDATE_TIME = TimeStamp() where TABLE_NAME = 'T_COLOR_CORRECTION';
end;
create trigger TR_T_COLOR_CORRECTION_UPDATE after update on T_COLOR_CORRECTION when IsEnableTrigger()
begin
    update T_LAST_UPDATE_INFO set UPDATE_TYPE = 2, LAST_UPDATE_TIME = TimeStamp() where TABLE_NAME = 'T_COLOR_CORRECTION';
end;
create trigger TR_T_COLOR_CORRECTION_DELETE after delete on T_COLOR_CORRECTION when IsEnableTrigger()
begin
    update T_LAST_UPDATE_INFO set UPDATE_TYPE = 3, LAST_UPDATE_TIME = TimeStamp() where TABLE_NAME = 'T_COLOR_CORRECTION';
end;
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
create trigger TR_T_IMAGE_INSERT after insert on T_IMAGE when IsEnableTrigger()
begin
    update T_LAST_UPDATE_INFO set UPDATE_TYPE = 1, LAST_UPDATE_TIME = TimeStamp() where TABLE_NAME = 'T_IMAGE';
end;
create trigger TR_T_IMAGE_UPDATE after update on T_IMAGE when IsEnableTrigger()
begin
    update T_LAST_UPDATE_INFO set UPDATE_TYPE = 2, LAST_UPDATE_TIME = TimeStamp() where TABLE_NAME = 'T_IMAGE';
end;
create trigger TR_T_IMAGE_DELETE after delete on T_IMAGE when IsEnableTrigger()
begin
    update T_LAST_UPDATE_INFO set UPDATE_TYPE = 3, LAST_UPDATE_TIME = TimeStamp() where TABLE_NAME = 'T_IMAGE';
end;
create trigger TR_T_ORDER_INSERT after insert on T_ORDER when IsEnableTrigger()
begin
    update T_LAST_UPDATE_INFO set UPDATE_TYPE = 1, LAST_UPDATE_TIME = TimeStamp() where TABLE_NAME = 'T_ORDER';
end;
create trigger TR_T_ORDER_UPDATE after update on T_ORDER when IsEnableTrigger()
begin
    update T_LAST_UPDATE_INFO set UPDATE_TYPE = 2, LAST_UPDATE_TIME = TimeStamp() where TABLE_NAME = 'T_ORDER';
end;
create trigger TR_T_ORDER_DELETE after delete on T_ORDER when IsEnableTrigger()
begin
    update T_LAST_UPDATE_INFO set UPDATE_TYPE = 3, LAST_UPDATE_TIME = TimeStamp() where TABLE_NAME = 'T_ORDER';
end;
create trigger TR_T_PRESET_INFO_INSERT after insert on T_PRESET_INFO when IsEnableTrigger()
begin
    update T_LAST_UPDATE_INFO set UPDATE_TYPE = 1, LAST_UPDATE_TIME = TimeStamp() where TABLE_NAME = 'T_PRESET_INFO';
end;
create trigger TR_T_PRESET_INFO_UPDATE after update on T_PRESET_INFO when IsEnableTrigger()
begin
    update T_LAST_UPDATE_INFO set UPDATE_TYPE = 2, LAST_UPDATE_TIME = TimeStamp() where TABLE_NAME = 'T_PRESET_INFO';
end;
create trigger TR_T_PRESET_INFO_DELETE after delete on T_PRESET_INFO when IsEnableTrigger()
begin
    update T_LAST_UPDATE_INFO set UPDATE_TYPE = 3, LAST_UPDATE_TIME = TimeStamp() where TABLE_NAME = 'T_PRESET_INFO';
end;
create trigger TR_T_PRINTER_INFO_INSERT after insert on T_PRINTER_INFO when IsEnableTrigger()
begin
    update T_LAST_UPDATE_INFO set UPDATE_TYPE = 1, LAST_UPDATE_TIME = TimeStamp() where TABLE_NAME = 'T_PRINTER_INFO';
end;
create trigger TR_T_PRINTER_INFO_UPDATE after update on T_PRINTER_INFO when IsEnableTrigger()
begin
    update T_LAST_UPDATE_INFO set UPDATE_TYPE = 2, LAST_UPDATE_TIME = TimeStamp() where TABLE_NAME = 'T_PRINTER_INFO';
end;
create trigger TR_T_PRINTER_INFO_DELETE after delete on T_PRINTER_INFO when IsEnableTrigger()
begin
    update T_LAST_UPDATE_INFO set UPDATE_TYPE = 3, LAST_UPDATE_TIME = TimeStamp() where TABLE_NAME = 'T_PRINTER_INFO';
end;
