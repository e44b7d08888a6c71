-- The shop database that the report page reads, its application user, and the rows without which
-- the page cannot run. Loaded once by start.sh into a new MariaDB data folder.
CREATE DATABASE IF NOT EXISTS pos CHARACTER SET utf8mb4;
USE pos;

CREATE TABLE documenttype (
  DocumentTypeID int NOT NULL DEFAULT 0,
  ShopID int NOT NULL DEFAULT 0,
  LangID int NOT NULL DEFAULT 0,
  DocumentTypeHeader varchar(10) NOT NULL DEFAULT '',
  DocumentTypeName varchar(100) NOT NULL DEFAULT '',
  PRIMARY KEY (DocumentTypeID, ShopID, LangID)
);

CREATE TABLE productlevel (
  ProductLevelID int NOT NULL DEFAULT 0,
  ProductLevelName varchar(100) NOT NULL DEFAULT '',
  isinv tinyint NOT NULL DEFAULT 0,
  PRIMARY KEY (ProductLevelID)
);

CREATE TABLE document (
  DocumentID int NOT NULL DEFAULT 0,
  ShopID int NOT NULL DEFAULT 0,
  DocumentTypeID int NOT NULL DEFAULT 0,
  DocumentIDRef int NOT NULL DEFAULT 0,
  DocIDRefShopID int NOT NULL DEFAULT 0,
  DocumentStatus int NOT NULL DEFAULT 0,
  DocumentDate date NOT NULL,
  DocumentMonth int NOT NULL DEFAULT 0,
  DocumentYear int NOT NULL DEFAULT 0,
  DocumentNumber int NOT NULL DEFAULT 0,
  ProductLevelID int NOT NULL DEFAULT 0,
  FromInvID int NOT NULL DEFAULT 0,
  ToInvID int NOT NULL DEFAULT 0,
  Remark varchar(255) NOT NULL DEFAULT '',
  PRIMARY KEY (DocumentID, ShopID),
  KEY (DocumentTypeID, DocumentDate)
);

CREATE TABLE docdetail (
  DocumentID int NOT NULL DEFAULT 0,
  ShopID int NOT NULL DEFAULT 0,
  ProductID int NOT NULL DEFAULT 0,
  UnitSmallAmount decimal(18,4) NOT NULL DEFAULT 0,
  ProductNetPrice decimal(18,4) NOT NULL DEFAULT 0,
  ProductTax decimal(18,4) NOT NULL DEFAULT 0,
  KEY (DocumentID, ShopID)
);

CREATE TABLE property (
  CurrencyFormat varchar(50) NOT NULL DEFAULT ''
);

INSERT INTO documenttype (DocumentTypeID, ShopID, LangID, DocumentTypeHeader, DocumentTypeName) VALUES
(3, 1, 1, 'TO', 'Transfer Out'),
(25, 1, 1, 'TI', 'Transfer In'),
(46, 1, 1, 'TOP', 'Transfer Out with Price'),
(47, 1, 1, 'TIP', 'Transfer In with Price'),
(3, 1, 2, 'TO', 'โอนสินค้าออก'),
(25, 1, 2, 'TI', 'รับโอนสินค้า'),
(46, 1, 2, 'TOP', 'โอนสินค้าออกพร้อมราคา'),
(47, 1, 2, 'TIP', 'รับโอนสินค้าพร้อมราคา');

INSERT INTO property (CurrencyFormat) VALUES ('#,##0.00');

-- The page's own user: reads the shop tables, and creates, fills and drops its work table CompareDocReport<StaffID>.
CREATE USER IF NOT EXISTS 'posapp'@'%' IDENTIFIED BY 'posapp';
GRANT SELECT, INSERT, CREATE, DROP ON pos.* TO 'posapp'@'%';
