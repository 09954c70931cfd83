-- Creates the tables of the event database (Events.sdf). The SQL Server Compact replacement keeps the file as a
-- SQLite database, e.g.: sqlite3 'C:\Fenvovan\Bde\Events.sdf' < Events.sql
-- [Events] is read by column position: 0 EventId, 1 (never read or written), 2 CreationDate, 3 Originator,
-- 4 Target, 5 TypeId, 6 Order. [Order] numbers the rows as they are inserted, so it gives the queue order.
CREATE TABLE [Events] (
    EventId uniqueidentifier NOT NULL,
    Reserved int NULL,
    CreationDate datetime NULL,
    Originator nvarchar(49) NOT NULL,
    Target nvarchar(49) NOT NULL,
    TypeId int NOT NULL,
    [Order] INTEGER PRIMARY KEY
);

-- Text payloads (one row per line), read with Payload at column 1.
CREATE TABLE [Text] (
    EventId uniqueidentifier NOT NULL,
    Payload ntext NULL,
    [Order] INTEGER PRIMARY KEY
);

-- Binary payloads (one row per item), read with Payload at column 1.
CREATE TABLE [BLOBs] (
    EventId uniqueidentifier NOT NULL,
    Payload image NULL,
    [Order] INTEGER PRIMARY KEY
);

-- Name/value pairs, written without a column list, so Name and Value must stay in this order.
CREATE TABLE [Settings] (
    Name nvarchar(100) NOT NULL,
    Value nvarchar(100) NULL
);

INSERT INTO [Settings] VALUES ('VersionDB', '2');
INSERT INTO [Settings] VALUES ('PollingCycleInSeconds', '60');
