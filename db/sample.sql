-- Sample data for the stand-in for SQL Server used to run the site here (stubs/SqlServer): T-SQL, dates relative to GETDATE().

INSERT INTO company_master (cmp_id, cmp_name, cmp_address, cmp_mobileno, cmp_email) VALUES
    (1, 'Calleria Pharma', '4 Mount Road, Chennai', '9840000001', 'pharma@calleria.example'),
    (2, 'Calleria Surgicals', '18 Cathedral Road, Chennai', '9840000002', 'surgicals@calleria.example');

INSERT INTO FinancialYear_details (fyd_tranyear, fyd_startdate, fyd_enddate, fyd_isdefault) VALUES
    ('2025_2026', '2025-04-01', '2026-03-31', 0),
    ('2026_2027', '2026-04-01', '2027-03-31', 1);

-- Ravi sees every customer; Kumar only his own (rep_mapcustonly 1).
INSERT INTO rep_master (rep_code, rep_name, rep_loginname, rep_password, rep_birthday, rep_maxallowratepre, rep_mapcustonly, rep_activemode) VALUES
    (1, 'Ravi', 'ravi', 'ravi123', '15/08/1985', 5, 0, 1),
    (2, 'Kumar', 'kumar', 'kumar123', '02/03/1990', 2.5, 1, 1);

INSERT INTO customer_master (Cus_Code, Cus_Name, Cus_Street, Cus_Address, Cus_Place, Cus_Pin, Cus_Mobile, Cus_OfficePhone1,
    Cus_CrLimit, Cus_CrDays, Cus_DueDays, Cus_outstand_amount, Cus_outstand_bill_count, Cus_RepCode, cus_activemode,
    cus_webshowoffer, Cus_CompanyID, Custimestamp) VALUES
    (101, 'Apollo Medicals', '12 Main Road', 'Anna Nagar', 'Chennai', '600040', '9840012345', '044-26260001', 50000, 30, 30, 4500, 2, 1, 1, 1, 0, 100),
    (102, 'Balaji Stores', '5 Bazaar Street', 'T Nagar', 'Chennai', '600017', '9840023456', '044-24340002', 20000, 15, 15, 1200, 1, 2, 1, 0, 0, 200),
    (103, 'City Pharmacy', '9 Lake View Road', 'Adyar', 'Chennai', '600020', '9840034567', '', 10000, 21, 21, 0, 0, 2, 1, 1, 1, 300),
    (104, 'Delta Clinic', '3 Hospital Road', 'Egmore', 'Chennai', '600008', '9840045678', '', 5000, 7, 7, 0, 0, 1, 0, 1, 0, 400);

INSERT INTO product_master (Prod_Code, Prod_Name, Prod_Pack, Prod_MfrShortName, Prod_Recent_SalRate, Prod_Recent_MRP,
    Prod_Recent_SalTax, Prod_BaseUnit, Prod_CompanyID, Prod_Expiry_Age, Prod_Stock, Prod_Offer, Prod_Tax, Prod_ActiveMode, Prodtimestamp) VALUES
    (1001, 'Paracetamol 500', '10x10', 'CIPLA', 1.5, 2, 12, 10, 1, 24, 500, '10+1', 12, 1, 1000),
    (1002, 'Paracip Syrup', '60ml', 'CIPLA', 28.5, 35, 12, 1, 2, 18, 120, '', 12, 1, 1001),
    (1003, 'Amoxicillin 250', '10x10', 'SUN', 4.25, 5.5, 5, 10, 0, 12, 300, '', 5, 1, 1002),
    (1004, 'Zincovit', '15s', 'APEX', 6, 7.5, 12, 15, 1, 24, 0, '', 12, 0, 1003);

-- Orders of 101: today (Pending, one in each company), yesterday (Billed), two days ago (Partial Billed: this week
-- from Tuesday on), cancelled today, unsaved; 102: unsaved.
INSERT INTO salesorder_header (soh_seqno, soh_companyid, soh_tranyear, soh_billno, soh_billdate, soh_customercode, soh_billmode,
    soh_billamount, soh_remarks, soh_drname, soh_usercode, soh_generatedby, soh_cancel) VALUES
    (1, 1, '2026_2027', 1, GETDATE(), 101, 0, 30, 'Urgent', 'Visit', 1, 'R', 0),
    (2, 1, '2026_2027', 2, DATEADD(day, -1, GETDATE()), 101, 0, 42.5, '', 'Visit', 1, 'R', 0),
    (3, 1, '2026_2027', 3, DATEADD(day, -2, GETDATE()), 101, 0, 85, '', 'Phone', 1, 'R', 0),
    (4, 1, '2026_2027', 4, GETDATE(), 101, 0, 15, 'Wrong item', 'Visit', 1, 'R', 1),
    (5, 1, '2026_2027', 5, GETDATE(), 101, 1, 8.5, '', '', 0, 'C', 0),
    (1, 2, '2026_2027', 1, GETDATE(), 101, 0, 57, '', 'Visit', 1, 'R', 0),
    (2, 2, '2026_2027', 2, GETDATE(), 102, 1, 28.5, '', '', 0, 'C', 0);

INSERT INTO salesorder_detail (sod_seqno, sod_companyid, sod_tranyear, sod_sno, sod_product_code, sod_qty, sod_free, sod_rate,
    sod_mrp, sod_baseunit, sod_taxcode, sod_amount) VALUES
    (1, 1, '2026_2027', 1, 1001, 20, 0, 1.5, 2, 10, 12, 30),
    (2, 1, '2026_2027', 1, 1001, 10, 1, 1.5, 2, 10, 12, 15),
    (2, 1, '2026_2027', 2, 1003, 6, 0, 4.25, 5.5, 10, 5, 25.5),
    (3, 1, '2026_2027', 1, 1003, 20, 0, 4.25, 5.5, 10, 5, 85),
    (4, 1, '2026_2027', 1, 1001, 10, 0, 1.5, 2, 10, 12, 15),
    (5, 1, '2026_2027', 1, 1003, 2, 0, 4.25, 5.5, 10, 5, 8.5),
    (1, 2, '2026_2027', 1, 1002, 2, 0, 28.5, 35, 1, 12, 57),
    (2, 2, '2026_2027', 1, 1002, 1, 0, 28.5, 35, 1, 12, 28.5);

-- Order 2 is billed whole on invoice 1; order 3 in part on invoice 3.
INSERT INTO salesorder_billed_detail (sobd_seqno, sobd_companyid, sobd_tranyear, sobd_sno, sobd_billdate, sobd_product_code,
    sobd_order_qty, sobd_billed_qty, sobd_salesseqno) VALUES
    (2, 1, '2026_2027', 1, CONVERT(varchar(10), GETDATE(), 103), 1001, 10, 10, 1),
    (2, 1, '2026_2027', 2, CONVERT(varchar(10), GETDATE(), 103), 1003, 6, 6, 1),
    (3, 1, '2026_2027', 1, CONVERT(varchar(10), DATEADD(day, -2, GETDATE()), 103), 1003, 20, 8, 3);

-- Seq 4 of company 1 is cancelled: its invoice (yesterday) and its outstanding SAL bill go.
INSERT INTO cancel_sales_header (csh_seqno, csh_companyid, csh_tranyear) VALUES (4, 1, '2026_2027');

INSERT INTO sales_invoice_detail (sid_seqno, sid_companyid, sid_tranyear, sid_billno, sid_ordertype, sid_billdate, sid_billamount,
    sid_cust_code, sid_xml, sid_binary, sid_binary_extension) VALUES
    (1, 1, '2026_2027', 1, 'Order', GETDATE(), 40.5, 101,
        '<Items><Item><Product>Paracetamol 500</Product><Qty>10</Qty><Rate>1.5</Rate><Amount>15</Amount></Item><Item><Product>Amoxicillin 250</Product><Qty>6</Qty><Rate>4.25</Rate><Amount>25.5</Amount></Item></Items>',
        0x255044462D312E340A25E2E3CFD30A312030206F626A3C3C2F547970652F436174616C6F672F50616765732032203020523E3E656E646F626A0A747261696C65723C3C2F526F6F742031203020523E3E0A2525454F460A, 'pdf'),
    (2, 1, '2026_2027', 2, 'Direct', GETDATE(), 57, 101,
        '<Items><Item><Product>Paracip Syrup</Product><Qty>2</Qty><Rate>28.5</Rate><Amount>57</Amount></Item></Items>', NULL, NULL),
    (3, 1, '2026_2027', 3, 'Order', DATEADD(day, -2, GETDATE()), 34, 101,
        '<Items><Item><Product>Amoxicillin 250</Product><Qty>8</Qty><Rate>4.25</Rate><Amount>34</Amount></Item></Items>', NULL, NULL),
    (4, 1, '2026_2027', 4, 'Direct', DATEADD(day, -1, GETDATE()), 15, 101,
        '<Items><Item><Product>Paracetamol 500</Product><Qty>10</Qty><Rate>1.5</Rate><Amount>15</Amount></Item></Items>', NULL, NULL);

INSERT INTO outstanding_detail (rowno, osd_seqno, osd_companycode, osd_tranyear, osd_vouchertype, osd_TransType, osd_voucherno,
    osd_voucherdate, osd_duedate, osd_cus_code, osd_billamount, osd_balance, osd_timestamp) VALUES
    (1, 11, 1, '2026_2027', 'SAL', 'Sales', 'S-11', CONVERT(date, DATEADD(day, -40, GETDATE())), CONVERT(date, DATEADD(day, -10, GETDATE())), 101, 3000, 3000, 700),
    (2, 12, 1, '2026_2027', 'SAL', 'Sales', 'S-12', CONVERT(date, DATEADD(day, -20, GETDATE())), CONVERT(date, DATEADD(day, 10, GETDATE())), 101, 2000, 1500, 701),
    (3, 13, 2, '2026_2027', 'SAL', 'Sales', 'S-13', CONVERT(date, DATEADD(day, -15, GETDATE())), CONVERT(date, DATEADD(day, 15, GETDATE())), 101, 500, 0, 702),
    (4, 0, 1, '2025_2026', 'OB', 'Opening', 'OB-1', CONVERT(date, DATEADD(day, -100, GETDATE())), CONVERT(date, DATEADD(day, -70, GETDATE())), 101, -200, -200, 703),
    (5, 4, 1, '2026_2027', 'SAL', 'Sales', 'S-4', CONVERT(date, DATEADD(day, -1, GETDATE())), CONVERT(date, DATEADD(day, 29, GETDATE())), 101, 15, 15, 704),
    (6, 14, 2, '2026_2027', 'SAL', 'Sales', 'S-14', CONVERT(date, DATEADD(day, -5, GETDATE())), CONVERT(date, DATEADD(day, 10, GETDATE())), 102, 1200, 1200, 705);
GO
