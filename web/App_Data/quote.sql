-- Schema and seed of the database `quote` (GO-separated T-SQL), run by the start command, the tests and admin/db_tool.aspx (install).
-- Sign-in of the seeded administrator: admin / admin123
-- users_users.password holds the MD5 of the password as upper-case hex
-- (FormsAuthentication.HashPasswordForStoringInConfigFile(pwd, "MD5")); roles are rows of users_usersinroles (uid, rolename).

CREATE TABLE [dbo].[users_users] (
	[uid] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[username] nvarchar(100) NULL,
	[password] nvarchar(100) NULL,
	[displayname] nvarchar(100) NULL,
	[email] nvarchar(200) NULL,
	[department] nvarchar(100) NULL,
	[company] nvarchar(200) NULL,
	[city] nvarchar(100) NULL,
	[office] nvarchar(100) NULL,
	[tel] nvarchar(50) NULL,
	[fax] nvarchar(50) NULL,
	[mobile] nvarchar(50) NULL,
	[title] nvarchar(100) NULL,
	[staffcode] nvarchar(50) NULL,
	[sex] nvarchar(10) NULL,
	[avtor] nvarchar(500) NULL,
	[intro] nvarchar(max) NULL,
	[isenable] int NULL DEFAULT (1),
	[issec] int NULL DEFAULT (0),
	[ismgr] int NULL DEFAULT (0),
	[isstaff] int NULL DEFAULT (1),
	[pwdcode] nvarchar(100) NULL,
	[createdate] datetime NULL DEFAULT (getdate())
)
GO
CREATE TABLE [dbo].[users_roles] (
	[id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[rolename] nvarchar(100) NULL,
	[roletype] nvarchar(100) NULL
)
GO
CREATE TABLE [dbo].[users_usersinroles] (
	[id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[uid] int NULL,
	[rolename] nvarchar(100) NULL
)
GO
CREATE TABLE [dbo].[users_dept] (
	[id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[catname] nvarchar(100) NULL,
	[orderid] int NULL DEFAULT (0)
)
GO
CREATE TABLE [dbo].[category] (
	[id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[catname] nvarchar(200) NULL,
	[pid] int NULL DEFAULT (0),
	[orderid] int NULL DEFAULT (0),
	[types] nvarchar(20) NULL,
	[catcode] nvarchar(100) NULL,
	[path] nvarchar(500) NULL,
	[fullcatname] nvarchar(1000) NULL,
	[roles] nvarchar(1000) NULL,
	[isdeleted] int NULL DEFAULT (0),
	[createdate] datetime NULL DEFAULT (getdate())
)
GO
CREATE TABLE [dbo].[purchase_param] (
	[id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[paramname] nvarchar(100) NULL,
	[types] nvarchar(50) NULL,
	[rate] decimal(18,4) NULL,
	[orderid] int NULL DEFAULT (0),
	[issystem] int NULL DEFAULT (0)
)
GO
CREATE TABLE [dbo].[purchase_tags] (
	[id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[tagname] nvarchar(100) NULL,
	[color] nvarchar(50) NULL,
	[types] nvarchar(20) NULL
)
GO
CREATE TABLE [dbo].[excelTemplate] (
	[id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[excelname] nvarchar(200) NULL,
	[tblname] nvarchar(200) NULL
)
GO
CREATE TABLE [dbo].[excelTemplate_Detail] (
	[id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[excelid] int NULL,
	[coldbname] nvarchar(200) NULL,
	[colexcelname] nvarchar(200) NULL,
	[isuse] int NULL DEFAULT (1),
	[req] int NULL DEFAULT (0),
	[orderid] int NULL DEFAULT (0)
)
GO
CREATE TABLE [dbo].[purchase_categories] (
	[id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[catname] nvarchar(200) NULL,
	[enname] nvarchar(200) NULL,
	[parentid] int NULL DEFAULT (0),
	[iscat] int NULL DEFAULT (0),
	[types] int NULL DEFAULT (0),
	[orderid] int NULL DEFAULT (0),
	[depth] int NULL DEFAULT (0),
	[pinyin] nvarchar(200) NULL,
	[uids] nvarchar(max) NULL,
	[usernames] nvarchar(max) NULL,
	[code] nvarchar(200) NULL,
	[barcode] nvarchar(200) NULL,
	[spec] nvarchar(500) NULL,
	[piece] nvarchar(50) NULL,
	[price] decimal(18,4) NULL,
	[currency] nvarchar(50) NULL,
	[leadtime] nvarchar(100) NULL,
	[moq] decimal(18,4) NULL,
	[shipmethod] nvarchar(100) NULL,
	[taxrate] nvarchar(50) NULL,
	[supplycode] nvarchar(100) NULL,
	[supplyname] nvarchar(200) NULL,
	[supplyprocode] nvarchar(200) NULL,
	[pricenote] nvarchar(500) NULL,
	[manufacturer] nvarchar(200) NULL,
	[mpn] nvarchar(200) NULL,
	[storein] nvarchar(100) NULL,
	[minstorenum] int NULL DEFAULT (0),
	[currentinstore] decimal(18,4) NULL DEFAULT (0),
	[isinprice] int NULL DEFAULT (0),
	[envprotect] nvarchar(10) NULL,
	[note] nvarchar(max) NULL,
	[opname] nvarchar(100) NULL,
	[opuid] int NULL,
	[opdate] datetime NULL DEFAULT (getdate()),
	[createdate] datetime NULL DEFAULT (getdate())
)
GO
CREATE TABLE [dbo].[purchase_storeindetails] (
	[id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[catid] int NULL,
	[number] decimal(18,4) NULL,
	[price] decimal(18,4) NULL,
	[totalprice] decimal(18,4) NULL,
	[opname] nvarchar(100) NULL,
	[opdate] datetime NULL DEFAULT (getdate())
)
GO
CREATE TABLE [dbo].[purchase_material] (
	[id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[code] nvarchar(200) NULL DEFAULT (''),
	[name] nvarchar(200) NULL DEFAULT (''),
	[spec] nvarchar(500) NULL DEFAULT (''),
	[size] nvarchar(200) NULL,
	[kg] decimal(18,4) NULL,
	[unit] nvarchar(50) NULL,
	[maker] nvarchar(200) NULL DEFAULT (''),
	[cadcode] nvarchar(200) NULL,
	[price] decimal(18,4) NULL,
	[currency] nvarchar(50) NULL,
	[leadtime] nvarchar(100) NULL,
	[shipmethod] nvarchar(100) NULL,
	[supplycode] nvarchar(100) NULL,
	[supplyname] nvarchar(200) NULL DEFAULT (''),
	[pricenote] nvarchar(500) NULL,
	[currentInStore] decimal(18,4) NULL DEFAULT (0),
	[note] nvarchar(max) NULL,
	[opname] nvarchar(100) NULL,
	[opuid] int NULL,
	[opdate] datetime NULL DEFAULT (getdate()),
	[createdate] datetime NULL DEFAULT (getdate())
)
GO
CREATE TABLE [dbo].[purchase_hisprice] (
	[id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[matid] int NULL,
	[code] nvarchar(200) NULL,
	[materialname] nvarchar(200) NULL,
	[supplyname] nvarchar(200) NULL,
	[price] decimal(18,4) NULL,
	[opname] nvarchar(100) NULL,
	[opdate] datetime NULL DEFAULT (getdate())
)
GO
CREATE TABLE [dbo].[purchase_supply] (
	[id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[supplycode] nvarchar(100) NULL,
	[supplyname] nvarchar(200) NULL,
	[contactname] nvarchar(100) NULL,
	[mobile] nvarchar(50) NULL,
	[email] nvarchar(200) NULL,
	[tel] nvarchar(50) NULL,
	[fax] nvarchar(50) NULL,
	[purchaseuser] nvarchar(100) NULL,
	[website] nvarchar(200) NULL,
	[incoterm] nvarchar(100) NULL,
	[groupname] nvarchar(100) NULL,
	[paycircle] nvarchar(100) NULL,
	[bankusername] nvarchar(200) NULL,
	[banknum] nvarchar(100) NULL,
	[payment] nvarchar(100) NULL,
	[invoicetype] nvarchar(100) NULL,
	[taxrate] nvarchar(50) NULL,
	[address] nvarchar(500) NULL,
	[levels] nvarchar(50) NULL,
	[tags] nvarchar(500) NULL,
	[attachments] nvarchar(max) NULL,
	[note] nvarchar(max) NULL,
	[opname] nvarchar(100) NULL,
	[opuid] int NULL,
	[opdate] datetime NULL DEFAULT (getdate()),
	[createdate] datetime NULL DEFAULT (getdate())
)
GO
CREATE TABLE [dbo].[purchase_supply_product] (
	[id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[proid] int NULL,
	[mcode] nvarchar(200) NULL,
	[scode] nvarchar(100) NULL,
	[sname] nvarchar(200) NULL,
	[supplyprocode] nvarchar(200) NULL,
	[price] decimal(18,4) NULL,
	[currency] nvarchar(50) NULL,
	[minnum] decimal(18,4) NULL,
	[maxnum] decimal(18,4) NULL,
	[leadtime] nvarchar(100) NULL,
	[shipmethod] nvarchar(100) NULL,
	[pricedatefrom] datetime NULL,
	[pricedateto] datetime NULL,
	[note] nvarchar(500) NULL,
	[opname] nvarchar(100) NULL,
	[opuid] int NULL,
	[opdate] datetime NULL DEFAULT (getdate()),
	[opdatedate] datetime NULL DEFAULT (getdate()),
	[createdate] datetime NULL DEFAULT (getdate())
)
GO
CREATE TABLE [dbo].[purchase_customer] (
	[id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[customercode] nvarchar(100) NULL,
	[name] nvarchar(200) NULL,
	[city] nvarchar(100) NULL,
	[country] nvarchar(100) NULL,
	[address] nvarchar(500) NULL,
	[contactname] nvarchar(100) NULL,
	[contacttel] nvarchar(100) NULL,
	[contactemail] nvarchar(200) NULL,
	[bankaccount] nvarchar(200) NULL,
	[paytype] nvarchar(100) NULL,
	[attachments] nvarchar(max) NULL,
	[note] nvarchar(max) NULL,
	[opname] nvarchar(100) NULL,
	[opuid] int NULL,
	[opdate] datetime NULL DEFAULT (getdate()),
	[createdate] datetime NULL DEFAULT (getdate())
)
GO
CREATE TABLE [dbo].[purchase_maker] (
	[id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[code] nvarchar(100) NULL,
	[name] nvarchar(200) NULL,
	[fullname] nvarchar(500) NULL,
	[note] nvarchar(max) NULL,
	[adddate] datetime NULL DEFAULT (getdate())
)
GO
CREATE TABLE [dbo].[purchase_bom] (
	[id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[guid] nvarchar(200) NULL,
	[appname] nvarchar(200) NULL,
	[appdept] nvarchar(200) NULL,
	[appuid] int NULL,
	[productcode] nvarchar(200) NULL,
	[productname] nvarchar(200) NULL,
	[products] nvarchar(max) NULL,
	[revision] decimal(18,2) NULL,
	[fm] nvarchar(200) NULL,
	[designname] nvarchar(200) NULL,
	[designdate] datetime NULL,
	[catid] int NULL,
	[catname] nvarchar(200) NULL,
	[customercode] nvarchar(200) NULL,
	[customername] nvarchar(200) NULL,
	[spec] nvarchar(max) NULL,
	[note] nvarchar(max) NULL,
	[isdraft] int NULL DEFAULT (1),
	[auditstatus] int NULL DEFAULT (0),
	[audit1uid] int NULL,
	[audit1name] nvarchar(100) NULL,
	[audit1status] int NULL DEFAULT (0),
	[audit2uid] int NULL,
	[audit2name] nvarchar(100) NULL,
	[audit2status] int NULL DEFAULT (0),
	[waituid] int NULL DEFAULT (0),
	[waitname] nvarchar(100) NULL,
	[opname] nvarchar(100) NULL,
	[opuid] int NULL,
	[opdate] datetime NULL DEFAULT (getdate()),
	[createdate] datetime NULL DEFAULT (getdate())
)
GO
CREATE TABLE [dbo].[purchase_bom_items] (
	[id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[bomid] int NULL,
	[mcode] nvarchar(200) NULL,
	[mname] nvarchar(200) NULL,
	[spec] nvarchar(200) NULL,
	[size] nvarchar(200) NULL,
	[kg] decimal(18,4) NULL,
	[maker] nvarchar(200) NULL,
	[num] decimal(18,4) NULL,
	[unit] nvarchar(200) NULL,
	[cadcode] nvarchar(200) NULL,
	[note] nvarchar(max) NULL,
	[levels] nvarchar(50) NULL,
	[findnumber] nvarchar(50) NULL,
	[referencedesignator] nvarchar(max) NULL,
	[revision] nvarchar(50) NULL,
	[mpn] nvarchar(200) NULL,
	[lostrate] decimal(18,4) NULL,
	[envprotect] nvarchar(10) NULL
)
GO
CREATE TABLE [dbo].[temp_purchase_bom_items] (
	[id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[guid] nvarchar(100) NULL,
	[bid] int NULL,
	[itemcode] nvarchar(200) NULL,
	[itemname] nvarchar(200) NULL,
	[spec] nvarchar(200) NULL,
	[levels] nvarchar(50) NULL,
	[findnumber] nvarchar(50) NULL,
	[quantity] decimal(18,4) NULL,
	[referencedesignator] nvarchar(max) NULL,
	[revision] nvarchar(50) NULL,
	[uom] nvarchar(50) NULL,
	[mpn] nvarchar(200) NULL,
	[manufacturer] nvarchar(200) NULL,
	[lostrate] decimal(18,4) NULL,
	[attrition] nvarchar(50) NULL,
	[envprotect] nvarchar(10) NULL,
	[note] nvarchar(max) NULL
)
GO
CREATE TABLE [dbo].[purchase_quote] (
	[id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[guid] nvarchar(200) NULL,
	[appname] nvarchar(200) NULL,
	[appuid] int NULL,
	[quotecode] nvarchar(200) NULL,
	[quotename] nvarchar(200) NULL,
	[revision] decimal(18,2) NULL,
	[bomid] int NULL,
	[productcode] nvarchar(200) NULL,
	[productname] nvarchar(200) NULL,
	[bomrevision] nvarchar(50) NULL,
	[customercode] nvarchar(200) NULL,
	[customername] nvarchar(200) NULL,
	[sellname] nvarchar(200) NULL,
	[quotedate] datetime NULL,
	[quantity] decimal(18,4) NULL,
	[piece] nvarchar(50) NULL,
	[tax] decimal(18,4) NULL,
	[materialfee] decimal(18,4) NULL,
	[materialrate] decimal(18,4) NULL,
	[workhour] decimal(18,4) NULL,
	[workprice] decimal(18,4) NULL,
	[workfee] decimal(18,4) NULL,
	[mgrrate] decimal(18,4) NULL,
	[mgrfee] decimal(18,4) NULL,
	[profitrate] decimal(18,4) NULL,
	[profitfee] decimal(18,4) NULL,
	[adjustrate] decimal(18,4) NULL,
	[adjustfee] decimal(18,4) NULL,
	[toolingcost] decimal(18,4) NULL,
	[price] decimal(18,4) NULL,
	[note] nvarchar(max) NULL,
	[isdraft] int NULL DEFAULT (1),
	[auditstatus] int NULL DEFAULT (0),
	[audit1uid] int NULL,
	[audit1name] nvarchar(100) NULL,
	[audit1status] int NULL DEFAULT (0),
	[audit2uid] int NULL,
	[audit2name] nvarchar(100) NULL,
	[audit2status] int NULL DEFAULT (0),
	[waituid] int NULL DEFAULT (0),
	[waitname] nvarchar(100) NULL,
	[opname] nvarchar(100) NULL,
	[opuid] int NULL,
	[opdate] datetime NULL DEFAULT (getdate()),
	[createdate] datetime NULL DEFAULT (getdate())
)
GO
CREATE TABLE [dbo].[purchase_quote_items] (
	[id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[quoteid] int NULL,
	[itemcode] nvarchar(200) NULL,
	[itemname] nvarchar(200) NULL,
	[spec] nvarchar(200) NULL,
	[maker] nvarchar(200) NULL,
	[mpn] nvarchar(200) NULL,
	[num] decimal(18,4) NULL,
	[unit] nvarchar(200) NULL,
	[cadcode] nvarchar(200) NULL,
	[supplycode] nvarchar(100) NULL,
	[supplyname] nvarchar(200) NULL,
	[price] decimal(18,4) NULL,
	[currency] nvarchar(50) NULL,
	[leadtime] nvarchar(100) NULL,
	[remarks] nvarchar(max) NULL
)
GO
CREATE TABLE [dbo].[purchase_logs] (
	[id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[opname] nvarchar(100) NULL,
	[opdate] datetime NULL DEFAULT (getdate()),
	[actionCat] nvarchar(50) NULL,
	[actionDetail] nvarchar(50) NULL,
	[description] nvarchar(max) NULL,
	[keyid] nvarchar(50) NULL,
	[ip] nvarchar(50) NULL
)
GO
CREATE TABLE [dbo].[attachments] (
	[id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[opuid] int NULL,
	[opname] nvarchar(100) NULL,
	[opdate] datetime NULL DEFAULT (getdate()),
	[filename] nvarchar(500) NULL,
	[filepath] nvarchar(500) NULL,
	[types] nvarchar(50) NULL,
	[guid] nvarchar(100) NULL
)
GO
CREATE VIEW [dbo].[v_cat] AS
SELECT c1.id AS Cat1Id, c1.catname AS Cat1Name, c2.id AS Cat2Id, c2.catname AS Cat2Name
FROM purchase_categories c1 LEFT JOIN purchase_categories c2 ON c2.parentid = c1.id AND c2.iscat = 1
WHERE c1.iscat = 1 AND c1.parentid = 0
GO
CREATE VIEW [dbo].[v_proTable] AS
SELECT c.id AS Cat1Id, c.catname AS Cat1Name, p.id AS ProId, p.code, p.catname
FROM purchase_categories p INNER JOIN purchase_categories c ON p.parentid = c.id
WHERE p.iscat = 0
GO
CREATE VIEW [dbo].[v_price] AS
SELECT id AS proid, supplycode, supplyname, code, catname, spec, price, currency, pricenote AS note, 1 AS defaults
FROM purchase_categories WHERE iscat = 0
UNION ALL
SELECT p.id, s.scode, s.sname, p.code, p.catname, p.spec, s.price, s.currency, s.note, 0
FROM purchase_supply_product s INNER JOIN purchase_categories p ON s.proid = p.id
WHERE p.iscat = 0
GO
CREATE VIEW [dbo].[v_bom] AS
SELECT b.id, ISNULL(b.productcode, '') AS productcode, ISNULL(b.productname, '') AS productname, b.revision,
	ISNULL(b.customername, '') AS customername, ISNULL(b.customercode, '') AS customercode,
	b.designname, b.designdate, b.catid, b.catname, b.isdraft, b.auditstatus, b.createdate, c.path
FROM purchase_bom b LEFT JOIN category c ON b.catid = c.id
GO
INSERT INTO users_dept (catname, orderid) VALUES (N'管理部', 1)
GO
INSERT INTO users_users (username, password, displayname, email, department, sex, isenable, issec, ismgr, isstaff) VALUES (N'admin', N'0192023A7BBD73250516F069DF18B500', N'管理员', N'admin@example.com', N'管理部', N'男', 1, 0, 0, 1)
GO
INSERT INTO users_roles (rolename, roletype) VALUES (N'administrators', N'system')
INSERT INTO users_roles (rolename, roletype) VALUES (N'audit', N'system')
INSERT INTO users_roles (rolename, roletype) VALUES (N'bom1', N'bom')
INSERT INTO users_roles (rolename, roletype) VALUES (N'bom2', N'bom')
INSERT INTO users_roles (rolename, roletype) VALUES (N'quote1', N'quote')
INSERT INTO users_roles (rolename, roletype) VALUES (N'quote2', N'quote')
INSERT INTO users_usersinroles (uid, rolename) SELECT uid, N'administrators' FROM users_users WHERE username = N'admin'
GO
INSERT INTO purchase_param (paramname, types, rate, orderid, issystem) VALUES (N'pcs', N'unit', NULL, 1, 0)
INSERT INTO purchase_param (paramname, types, rate, orderid, issystem) VALUES (N'EACH', N'unit', NULL, 2, 0)
INSERT INTO purchase_param (paramname, types, rate, orderid, issystem) VALUES (N'set', N'unit', NULL, 3, 0)
INSERT INTO purchase_param (paramname, types, rate, orderid, issystem) VALUES (N'kg', N'unit', NULL, 4, 0)
INSERT INTO purchase_param (paramname, types, rate, orderid, issystem) VALUES (N'm', N'unit', NULL, 5, 0)
INSERT INTO purchase_param (paramname, types, rate, orderid, issystem) VALUES (N'RMB', N'currency', 1, 11, 0)
INSERT INTO purchase_param (paramname, types, rate, orderid, issystem) VALUES (N'USD', N'currency', 7.1, 12, 0)
INSERT INTO purchase_param (paramname, types, rate, orderid, issystem) VALUES (N'EUR', N'currency', 7.8, 13, 0)
INSERT INTO purchase_param (paramname, types, rate, orderid, issystem) VALUES (N'海运', N'shipmethod', NULL, 21, 0)
INSERT INTO purchase_param (paramname, types, rate, orderid, issystem) VALUES (N'空运', N'shipmethod', NULL, 22, 0)
INSERT INTO purchase_param (paramname, types, rate, orderid, issystem) VALUES (N'快递', N'shipmethod', NULL, 23, 0)
INSERT INTO purchase_param (paramname, types, rate, orderid, issystem) VALUES (N'陆运', N'shipmethod', NULL, 24, 0)
GO
INSERT INTO purchase_categories (catname, parentid, iscat, orderid, depth) VALUES (N'原材料', 0, 1, 1, 1)
INSERT INTO purchase_categories (catname, parentid, iscat, orderid, depth) VALUES (N'外购件', 0, 1, 2, 1)
GO
INSERT INTO category (catname, pid, orderid, types, catcode, path, fullcatname, roles, isdeleted) VALUES (N'默认分类', 0, 0, N'bom', N'1', N'.1.', N'/默认分类', N'All Roles;', 0)
GO
