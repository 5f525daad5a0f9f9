-- Schema for the stand-in for SQL Server used to run the site here (stubs/SqlServer): T-SQL, as the code reads it.

CREATE TABLE company_master (
    cmp_id INT PRIMARY KEY, cmp_name NVARCHAR(100), cmp_address NVARCHAR(200), cmp_mobileno NVARCHAR(20), cmp_email NVARCHAR(100)
);
CREATE TABLE configuration (
    conf_id INT PRIMARY KEY, Conf_name NVARCHAR(100), conf_value NVARCHAR(500), Conf_timestamp INT, conf_company_id INT
);
CREATE TABLE FinancialYear_details (
    fyd_tranyear NVARCHAR(20), fyd_startdate DATE, fyd_enddate DATE, fyd_isdefault INT
);
CREATE TABLE rep_master (
    rep_code INT PRIMARY KEY, rep_name NVARCHAR(100), rep_loginname NVARCHAR(50), rep_password NVARCHAR(50),
    rep_birthday NVARCHAR(20), rep_maxallowratepre FLOAT, rep_mapcustonly BIT, rep_activemode INT
);
CREATE TABLE customer_master (
    Cus_Code INT PRIMARY KEY, Cus_Name NVARCHAR(100), Cus_Street NVARCHAR(100), Cus_Address NVARCHAR(200), Cus_Place NVARCHAR(50),
    Cus_Pin NVARCHAR(10), Cus_Mobile NVARCHAR(20), Cus_OfficePhone1 NVARCHAR(20), Cus_CrLimit FLOAT, Cus_CrDays INT,
    Cus_DueDays INT, Cus_outstand_amount FLOAT, Cus_outstand_bill_count INT, Cus_RepCode INT, cus_activemode INT,
    cus_webshowoffer BIT, Cus_CompanyID INT, Custimestamp INT
);
CREATE TABLE product_master (
    Prod_Code INT PRIMARY KEY, Prod_Name NVARCHAR(100), Prod_Pack NVARCHAR(20), Prod_MfrShortName NVARCHAR(20),
    Prod_Recent_SalRate FLOAT, Prod_Recent_MRP FLOAT, Prod_Recent_SalTax INT, Prod_BaseUnit INT, Prod_CompanyID INT,
    Prod_Expiry_Age INT, Prod_Stock FLOAT, Prod_Offer NVARCHAR(50), Prod_Tax FLOAT, Prod_ActiveMode INT, Prodtimestamp INT
);
CREATE TABLE salesorder_header (
    soh_seqno INT, soh_companyid INT, soh_tranyear NVARCHAR(20), soh_billno INT, soh_billdate DATETIME, soh_customercode INT,
    soh_billmode INT, soh_billamount FLOAT, soh_remarks NVARCHAR(200), soh_drname NVARCHAR(100), soh_usercode INT,
    soh_generatedby NVARCHAR(5), soh_cancel INT DEFAULT 0
);
CREATE TABLE salesorder_detail (
    sod_seqno INT, sod_companyid INT, sod_tranyear NVARCHAR(20), sod_sno INT, sod_product_code INT, sod_qty FLOAT,
    sod_free FLOAT, sod_rate FLOAT, sod_mrp FLOAT, sod_baseunit INT, sod_taxcode INT, sod_amount FLOAT
);
CREATE TABLE salesorder_billed_detail (
    sobd_seqno INT, sobd_companyid INT, sobd_tranyear NVARCHAR(20), sobd_sno INT, sobd_billdate NVARCHAR(10),
    sobd_product_code INT, sobd_order_qty FLOAT, sobd_billed_qty FLOAT, sobd_salesseqno INT
);
CREATE TABLE cancel_sales_header (
    csh_seqno INT, csh_companyid INT, csh_tranyear NVARCHAR(20)
);
CREATE TABLE sales_invoice_detail (
    sid_seqno INT, sid_companyid INT, sid_tranyear NVARCHAR(20), sid_billno INT, sid_ordertype NVARCHAR(20), sid_billdate DATETIME,
    sid_billamount FLOAT, sid_cust_code INT, sid_xml NVARCHAR(MAX), sid_binary VARBINARY(MAX), sid_binary_extension NVARCHAR(10)
);
CREATE TABLE outstanding_detail (
    rowno INT PRIMARY KEY, osd_seqno INT, osd_companycode INT, osd_tranyear NVARCHAR(20), osd_vouchertype NVARCHAR(5),
    osd_TransType NVARCHAR(20), osd_voucherno NVARCHAR(20), osd_voucherdate DATE, osd_duedate DATE, osd_cus_code INT,
    osd_billamount FLOAT, osd_balance FLOAT, osd_timestamp INT
);
CREATE TABLE money_receipt (
    mr_seqno INT, mr_companyid INT, mr_tranyear NVARCHAR(20), mr_billno INT, mr_billdate DATETIME, mr_cus_code INT,
    mr_amount FLOAT, mr_type INT, mr_chqno NVARCHAR(20), mr_chqdate DATE, mr_bankname NVARCHAR(100),
    mr_remarks NVARCHAR(200), mr_refno NVARCHAR(20), mr_userid INT, mr_orderno NVARCHAR(10)
);
GO

CREATE VIEW QryGetWebProduct AS
SELECT Prod_Code, Prod_Name, Prod_Pack, Prod_MfrShortName, Prod_Recent_SalRate, Prod_Recent_MRP, Prod_Stock AS Qty,
    Prod_ActiveMode AS PStatus, Prod_CompanyID, Prod_Offer AS Offer, Prod_Tax AS tax, Prod_Expiry_Age, Prodtimestamp
FROM product_master;
GO

-- orderstatus: Cancel, Saved (unsaved), else by the billed lines: all billed Billed, some Partial Billed, none Pending.
CREATE VIEW webOrderStatus AS
SELECT h.soh_seqno, h.soh_companyid, h.soh_tranyear, h.soh_billno,
    CONVERT(varchar(10), h.soh_billdate, 103) AS soh_billdate, CONVERT(date, h.soh_billdate) AS flt_soh_billdate,
    h.soh_billmode, h.soh_customercode, h.soh_billamount, c.cmp_name,
    CASE WHEN h.soh_cancel = 1 THEN 'Cancel'
        WHEN h.soh_billmode = 1 THEN 'Saved'
        WHEN b.billed IS NULL OR b.billed = 0 THEN 'Pending'
        WHEN b.short_lines = 0 THEN 'Billed'
        ELSE 'Partial Billed' END AS orderstatus
FROM salesorder_header AS h
INNER JOIN company_master AS c ON c.cmp_id = h.soh_companyid
LEFT JOIN (SELECT sobd_seqno, sobd_companyid, sobd_tranyear, SUM(sobd_billed_qty) AS billed,
        SUM(CASE WHEN sobd_billed_qty < sobd_order_qty THEN 1 ELSE 0 END) AS short_lines
    FROM salesorder_billed_detail GROUP BY sobd_seqno, sobd_companyid, sobd_tranyear) AS b
    ON b.sobd_seqno = h.soh_seqno AND b.sobd_companyid = h.soh_companyid AND b.sobd_tranyear = h.soh_tranyear;
GO

CREATE VIEW uvw_Sales_Invoice_Detail AS
SELECT s.sid_seqno, s.sid_companyid, s.sid_tranyear, s.sid_billno, s.sid_ordertype,
    CONVERT(varchar(10), s.sid_billdate, 103) AS sid_billdate, CONVERT(date, s.sid_billdate) AS flt_sid_billdate,
    s.sid_billamount, s.sid_cust_code, s.sid_xml, s.sid_binary, s.sid_binary_extension, c.cmp_name
FROM sales_invoice_detail AS s
INNER JOIN company_master AS c ON c.cmp_id = s.sid_companyid;
GO

CREATE VIEW uvw_outstanding_detail AS
SELECT o.rowno, o.osd_seqno, o.osd_companycode, o.osd_tranyear, o.osd_vouchertype, o.osd_TransType, o.osd_voucherno,
    CONVERT(varchar(10), o.osd_voucherdate, 103) AS osd_voucherdate, CONVERT(varchar(10), o.osd_duedate, 103) AS osd_duedate,
    DATEDIFF(day, o.osd_voucherdate, GETDATE()) AS Days, o.osd_cus_code, o.osd_billamount, o.osd_balance, c.cmp_name
FROM outstanding_detail AS o
INNER JOIN company_master AS c ON c.cmp_id = o.osd_companycode;
GO

CREATE PROCEDURE GetUserDetails @userid varchar(50), @Companyid varchar(100)
AS
SELECT rep_code AS Uid, rep_loginname AS Name, rep_password AS Password, rep_birthday AS birthday,
    rep_maxallowratepre AS MaxAllowRatePre, rep_name AS RepName
FROM rep_master
WHERE rep_code = CAST(@userid AS INT) OR rep_loginname = @userid
GO

CREATE PROCEDURE getCustomerMasterData_WO @CustId int, @custtimestamp bigint, @Companyid varchar(100), @RepCode int
AS
SELECT c.Cus_Code, c.Cus_Name, c.Cus_Street, c.Cus_Address, c.Cus_Place, c.Cus_Mobile, c.Cus_OfficePhone1, c.Cus_CrLimit,
    c.Cus_CrDays, c.Custimestamp, c.Cus_CompanyID, c.Cus_outstand_amount, c.Cus_outstand_bill_count,
    c.cus_activemode AS CStatus, r.rep_name
FROM customer_master AS c
LEFT JOIN rep_master AS r ON r.rep_code = c.Cus_RepCode
WHERE (CAST(@CustId AS INT) = 0 OR c.Cus_Code = CAST(@CustId AS INT))
    AND c.Custimestamp > CAST(@custtimestamp AS INT)
    AND (c.Cus_CompanyID = 0 OR (',' + @Companyid + ',') LIKE ('%,' + CAST(c.Cus_CompanyID AS varchar(10)) + ',%'))
    AND (CAST(@RepCode AS INT) = 0 OR c.Cus_RepCode = CAST(@RepCode AS INT))
ORDER BY c.Custimestamp
GO

CREATE PROCEDURE getOutstandingSummary @CustId int, @custtimestamp bigint, @Companyid varchar(100), @RepCode int
AS
SELECT o.osd_cus_code AS osd_Cus_code, o.osd_companycode, SUM(o.osd_balance) AS Balance, MAX(o.osd_timestamp) AS osdmaxtimestamp
FROM outstanding_detail AS o
INNER JOIN customer_master AS c ON c.Cus_Code = o.osd_cus_code
WHERE (CAST(@CustId AS INT) = 0 OR o.osd_cus_code = CAST(@CustId AS INT))
    AND (',' + @Companyid + ',') LIKE ('%,' + CAST(o.osd_companycode AS varchar(10)) + ',%')
    AND (CAST(@RepCode AS INT) = 0 OR c.Cus_RepCode = CAST(@RepCode AS INT))
GROUP BY o.osd_cus_code, o.osd_companycode
HAVING MAX(o.osd_timestamp) > CAST(@custtimestamp AS INT)
ORDER BY o.osd_cus_code, o.osd_companycode
GO

CREATE PROCEDURE getOutstandingDetail @CustId int, @Companyid varchar(100)
AS
SELECT osd_voucherno, Days, osd_billamount, osd_balance, osd_TransType, osd_voucherdate, osd_duedate
FROM uvw_outstanding_detail
WHERE osd_cus_code = CAST(@CustId AS INT)
    AND (',' + @Companyid + ',') LIKE ('%,' + CAST(osd_companycode AS varchar(10)) + ',%')
ORDER BY rowno
GO

INSERT INTO configuration (conf_id, Conf_name, conf_value, Conf_timestamp, conf_company_id) VALUES
    (1, 'WOCompanyid', '1,2', 500, 1),
    (2, 'WODefaultCompany', '1', 500, 1),
    (3, 'WODontShowSaleRate', '0', 500, 1),
    (4, 'WODontAllowdExpiryItem', '0', 500, 1),
    (5, 'WOShowpenBills', '1', 500, 1),
    (6, 'WONegativeValues', '0', 500, 1),
    (7, 'WOSalesManGPS', '1', 500, 1);
GO
