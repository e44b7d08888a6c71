-- The tests' own documents, in 2001 and with IDs from 9001, laid anew at every run.
USE pos;
DELETE FROM docdetail WHERE DocumentID BETWEEN 9001 AND 9399;
DELETE FROM document WHERE DocumentID BETWEEN 9001 AND 9399;
REPLACE INTO productlevel (ProductLevelID, ProductLevelName, isinv) VALUES
(901, 'Main Store', 1), (902, 'Kitchen', 1), (903, 'Bar', 1), (904, 'Office', 0);

-- Transfers (3, 46): ProductLevelID is the source inventory, ToInvID the destination.
-- Receipts (25, 47): ProductLevelID is the receiving inventory, FromInvID the source, DocumentIDRef the transfer.
INSERT INTO document (DocumentID, ShopID, DocumentTypeID, DocumentIDRef, DocIDRefShopID, DocumentStatus, DocumentDate,
  DocumentMonth, DocumentYear, DocumentNumber, ProductLevelID, FromInvID, ToInvID, Remark) VALUES
(9001, 1, 3, 0, 0, 1, '2001-03-05', 3, 2001, 1, 901, 0, 902, 'matches its receipt, <b>fragile</b> & dry'),
(9002, 1, 3, 0, 0, 1, '2001-03-05', 3, 2001, 2, 901, 0, 902, 'receipt cancelled'),
(9003, 1, 3, 0, 0, 1, '2001-03-05', 3, 2001, 3, 901, 0, 902, 'quantity differs'),
(9004, 1, 3, 0, 0, 1, '2001-03-05', 3, 2001, 4, 901, 0, 903, 'product not received'),
(9005, 1, 3, 0, 0, 1, '2001-03-05', 3, 2001, 5, 901, 0, 902, 'product received too'),
(9007, 1, 3, 0, 0, 1, '2001-04-10', 4, 2001, 7, 901, 0, 902, 'April'),
(9101, 1, 25, 9001, 1, 1, '2001-03-05', 3, 2001, 101, 902, 901, 0, ''),
(9102, 1, 25, 9002, 1, 99, '2001-03-05', 3, 2001, 102, 902, 901, 0, ''),
(9103, 1, 25, 9003, 1, 1, '2001-03-05', 3, 2001, 103, 902, 901, 0, ''),
(9104, 1, 25, 9004, 1, 1, '2001-03-05', 3, 2001, 104, 903, 901, 0, ''),
(9105, 1, 25, 9005, 1, 1, '2001-03-05', 3, 2001, 105, 902, 901, 0, ''),
(9106, 1, 25, 0, 0, 1, '2001-03-05', 3, 2001, 106, 902, 901, 0, 'no transfer'),
(9201, 1, 46, 0, 0, 1, '2001-03-06', 3, 2001, 201, 901, 0, 902, ''),
(9301, 1, 47, 9201, 1, 1, '2001-03-06', 3, 2001, 301, 902, 901, 0, '');

INSERT INTO docdetail (DocumentID, ShopID, ProductID, UnitSmallAmount, ProductNetPrice, ProductTax) VALUES
(9001, 1, 1, 2, 0, 0), (9001, 1, 1, 3, 0, 0), (9001, 1, 2, 3, 0, 0), (9101, 1, 1, 5, 0, 0), (9101, 1, 2, 3, 0, 0),
(9002, 1, 1, 1, 0, 0), (9102, 1, 1, 1, 0, 0),
(9003, 1, 1, 5, 0, 0), (9003, 1, 2, 3, 0, 0), (9103, 1, 1, 4, 0, 0), (9103, 1, 2, 3, 0, 0),
(9004, 1, 1, 5, 0, 0), (9004, 1, 2, 3, 0, 0), (9104, 1, 2, 3, 0, 0),
(9005, 1, 1, 5, 0, 0), (9105, 1, 1, 5, 0, 0), (9105, 1, 3, 2, 0, 0),
(9106, 1, 1, 1, 0, 0), (9007, 1, 1, 1, 0, 0),
(9201, 1, 1, 2, 1000, 70), (9201, 1, 2, 1, 500, 35), (9301, 1, 1, 2, 1000, 70);
