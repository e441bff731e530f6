-- Schema of the shop's database (SQLite). Runs once, when App_Data has no database file yet.
CREATE TABLE PaymentMaster (
    PaymentPk integer PRIMARY KEY AUTOINCREMENT,
    cust_FK integer,
    DistFk integer,
    order_no integer,
    fund_type nvarchar,
    PayMode nvarchar,
    transactid nvarchar,
    chequeno nvarchar,
    FundMaster nvarchar,
    FundMasterFk integer,
    amount float,
    amountfigure nvarchar,
    transferdate datetime,
    cdate datetime
);
CREATE TABLE SupplierMaster (
    supplierpk integer PRIMARY KEY AUTOINCREMENT,
    isactive bit,
    suppliername nvarchar
);
CREATE TABLE Tbl_Add_Fault (
    FaultPk integer PRIMARY KEY AUTOINCREMENT,
    MasterType nvarchar,
    IsActive bit,
    MasterFk integer,
    faultDes nvarchar,
    cdate datetime
);
CREATE TABLE Tbl_Address (
    AddPk integer PRIMARY KEY AUTOINCREMENT,
    UserFk integer,
    IsDefault bit,
    IsActive bit,
    HouseNo nvarchar,
    District nvarchar,
    City nvarchar,
    Pincode nvarchar,
    Locality nvarchar,
    CreatedDate datetime
);
CREATE TABLE Tbl_AdminLogin (
    AdminIdPk integer PRIMARY KEY AUTOINCREMENT,
    IsActive bit,
    Password nvarchar,
    Email nvarchar,
    AdminType nvarchar,
    Name nvarchar
);
CREATE TABLE Tbl_AvailableProdQntt (
    AvailPk integer PRIMARY KEY AUTOINCREMENT,
    productFk integer,
    availQntt integer,
    minQntt integer,
    orderBy nvarchar,
    orderMasterFk integer,
    IsActive bit,
    cdate datetime
);
CREATE TABLE Tbl_Banner (
    BannerPk integer PRIMARY KEY AUTOINCREMENT,
    Title nvarchar,
    Description nvarchar,
    BannerImage nvarchar,
    CreatedDate datetime,
    IsActive bit,
    BannerActive bit
);
CREATE TABLE Tbl_BestDealBanner (
    BDBPk integer PRIMARY KEY AUTOINCREMENT,
    IsActive bit,
    ActiveBanner bit,
    Title nvarchar,
    BannerImage nvarchar,
    CreatedDate datetime
);
CREATE TABLE Tbl_BulkInvoiceMaster (
    BulkPk integer PRIMARY KEY AUTOINCREMENT,
    IsActive bit,
    isSeen bit,
    UserPk integer,
    Status nvarchar,
    recieveDate datetime,
    DistFk integer,
    DistributorFk integer,
    OrderNo integer,
    Invoice nvarchar,
    cDate datetime,
    OrderFrom nvarchar,
    TotalPrice float,
    DeliverDate datetime,
    DeliveryFk integer,
    percentage float,
    isTransferFromInventory nvarchar
);
CREATE TABLE Tbl_BulkProductMaster (
    BukProd_Pk integer PRIMARY KEY AUTOINCREMENT,
    prodFk integer,
    bulkFk integer,
    isaCative bit,
    userFk integer,
    distFk integer,
    orderQntt integer,
    cdate datetime,
    recieveQntt integer,
    remailQntt integer,
    ReplaceQntt integer,
    sendQntt integer
);
CREATE TABLE Tbl_CartAndWishList (
    CartWishPk integer PRIMARY KEY AUTOINCREMENT,
    ProductFk integer,
    UserFk integer,
    IsOrdered bit,
    IsCart bit,
    Quantity integer,
    CartDate datetime,
    IsWish bit,
    WishDate datetime
);
CREATE TABLE Tbl_ContactUs (
    ContactPk integer PRIMARY KEY AUTOINCREMENT,
    CreatedDate datetime,
    IsActive bit,
    Name nvarchar,
    PhoneNo nvarchar,
    Email nvarchar,
    Subject nvarchar,
    Message nvarchar
);
CREATE TABLE Tbl_DeliveryManMaster (
    DeliveryManPk integer PRIMARY KEY AUTOINCREMENT,
    IsActive bit,
    delpass nvarchar,
    delEmail nvarchar
);
CREATE TABLE Tbl_DiscountBanner (
    DBannerPk integer PRIMARY KEY AUTOINCREMENT,
    BannerImage nvarchar,
    Title nvarchar,
    Discount integer,
    Description nvarchar,
    CreatedDate datetime,
    IsActive bit,
    BannerActive bit
);
CREATE TABLE Tbl_Distributor (
    dist_pk integer PRIMARY KEY AUTOINCREMENT,
    IsActive bit,
    passwordOfDist nvarchar,
    emailOfDist nvarchar,
    nameOfDist nvarchar
);
CREATE TABLE Tbl_Order (
    OrderPk integer PRIMARY KEY AUTOINCREMENT,
    IsSeen bit,
    OrderStatus nvarchar,
    OrderNo integer,
    ProductPrice float,
    OrderQuantity integer,
    CompleteOrderDate datetime,
    UserFk integer,
    ProductFk integer,
    ProductTaxPrice float,
    CouponCodeName nvarchar,
    CouponDiscountPrice integer,
    PaymentStatus nvarchar,
    PaymentMethod nvarchar,
    OrderDate datetime,
    HouseNo nvarchar,
    Locality nvarchar,
    Disctrict nvarchar,
    City nvarchar,
    Pincode nvarchar,
    TaxPersent float,
    TaxtType nvarchar,
    ReturnStatus nvarchar,
    TomorrowCompleteDateHours integer,
    DeliveryFk integer,
    DeliveryDate datetime,
    Feedback nvarchar,
    ReturnDate datetime,
    ReturnAndChangeReasion nvarchar,
    Rating integer,
    isTransferFromInventory nvarchar,
    Invoice nvarchar
);
CREATE TABLE tbl_OrderProduct (
    Oerder_pk integer PRIMARY KEY AUTOINCREMENT,
    IsActive bit,
    Supp_fk integer,
    SupOrderNo integer,
    InvoiceDoc nvarchar,
    Invoice nvarchar,
    Amount float,
    TaxOfOrder float,
    Status nvarchar,
    OrderBY nvarchar,
    Order_date datetime,
    Recieve_date datetime,
    Return_date datetime
);
CREATE TABLE Tbl_Product (
    ProductPk integer PRIMARY KEY AUTOINCREMENT,
    ProductName nvarchar,
    Price float,
    CateFk integer,
    Quantity integer,
    Discount integer,
    Description nvarchar,
    ProductImage nvarchar,
    CreatedDate datetime,
    IsActive bit,
    IsHotProduct bit,
    IsTopProduct bit,
    IsBestDealProduct bit
);
CREATE TABLE Tbl_ProductCategory (
    CatePk integer PRIMARY KEY AUTOINCREMENT,
    IsActive bit,
    CategoryName nvarchar,
    Description nvarchar,
    CreatedDate datetime
);
CREATE TABLE Tbl_ProductMultipleImages (
    PMImagePk integer PRIMARY KEY AUTOINCREMENT,
    ProductFk integer,
    Image1 nvarchar,
    Image2 nvarchar,
    Image3 nvarchar,
    Image4 nvarchar,
    CreatedDate datetime,
    IsActive bit
);
CREATE TABLE Tbl_PRoductOrderFromSupplier (
    OrderSuplierProPK integer PRIMARY KEY AUTOINCREMENT,
    OrderFk integer,
    prodfk integer,
    IsActive bit,
    OrderNOs integer,
    OrderQuantity integer,
    OrderDate datetime,
    RecieveQuantity integer,
    Avial_qntt integer,
    RemindQuantity integer,
    RecieveDate datetime,
    ReturnQuantity integer,
    Returndate datetime
);
CREATE TABLE Tbl_PromoCode (
    PromoPk integer PRIMARY KEY AUTOINCREMENT,
    IsActive bit,
    PromoName nvarchar COLLATE NOCASE,
    PromoPrice float,
    PromoDescription nvarchar,
    CreatedDate datetime
);
CREATE TABLE Tbl_PurchaseExpenses (
    PurchaseExpensePk integer PRIMARY KEY AUTOINCREMENT,
    orderNo integer,
    IsActive bit,
    MasterFk integer,
    MasterBy nvarchar,
    ExAmount float,
    customerFk integer,
    supllierFk integer,
    ExpenseType nvarchar,
    Remark nvarchar,
    cdate datetime
);
CREATE TABLE Tbl_RecieveProdOrderMastre (
    RecievePk integer PRIMARY KEY AUTOINCREMENT,
    prodFk integer,
    ProdOrderNo integer,
    orderFk integer,
    recieveQntt integer,
    recieveDate datetime,
    IsActive bit
);
CREATE TABLE Tbl_Referral (
    RefPk integer PRIMARY KEY AUTOINCREMENT,
    Name nvarchar,
    PhoneNo nvarchar,
    UserFk integer,
    CreatedDate datetime,
    IsActive bit
);
CREATE TABLE Tbl_Register_Complain_Master (
    Complain_Pk integer PRIMARY KEY AUTOINCREMENT,
    MasterType nvarchar,
    userFk integer,
    Status nvarchar,
    IsAsctive bit,
    MasterFk integer,
    complainNo integer,
    ProOrderNO integer,
    prodfk integer,
    OtpOfOrder nvarchar,
    OrderType nvarchar,
    damageQntt integer,
    AllFaults nvarchar,
    Description nvarchar,
    ComplainDate datetime,
    DeliverUserFk integer,
    DeliverDate datetime,
    ClosingDate datetime,
    IsForward bit,
    isTransferFromInventory nvarchar
);
CREATE TABLE Tbl_Registration (
    UID integer PRIMARY KEY AUTOINCREMENT,
    IsActive bit,
    District nvarchar,
    City nvarchar,
    PinCode nvarchar,
    HouseNo nvarchar,
    Locality nvarchar,
    Profile nvarchar,
    Email nvarchar,
    Name nvarchar,
    PhoneNo nvarchar,
    CreatedDate datetime,
    Password nvarchar,
    uniqId nvarchar
);
CREATE TABLE Tbl_RetunProduct (
    ReturnOrderPk integer PRIMARY KEY AUTOINCREMENT,
    ProductFk integer,
    UserFk integer,
    IsAvtive bit,
    OrderFk integer,
    ReturnStatus nvarchar,
    ReturnDate datetime
);
CREATE TABLE Tbl_ReturnBulkProductQuantity (
    RetPk integer PRIMARY KEY AUTOINCREMENT,
    userfk integer,
    OrderBY nvarchar,
    OrderMasterFk integer,
    retquantities integer,
    bulkProdFK integer,
    bulkFk integer,
    productfk integer,
    retrunDate datetime
);
CREATE TABLE Tbl_SaleExpenses (
    SaleExPk integer PRIMARY KEY AUTOINCREMENT,
    IsActive bit,
    customerFk integer,
    ExAmounts float,
    ExpenseType nvarchar,
    Remark nvarchar,
    OrderNos integer,
    masterFk integer,
    MasterBy nvarchar,
    cDate datetime
);
CREATE TABLE Tbl_SuppliearPaidMaster (
    SupPaidPk integer PRIMARY KEY AUTOINCREMENT,
    SuppliearFk integer,
    transactioNo nvarchar,
    cheqNo nvarchar,
    PayMode nvarchar,
    Amount float,
    Desription nvarchar,
    PayDate datetime,
    IsActive bit
);
CREATE TABLE Tbl_UsePromoCode (
    UsePromoPk integer PRIMARY KEY AUTOINCREMENT,
    IsActive bit,
    UserFk integer,
    PromoFk integer,
    IsUsePromo bit,
    CreatedDate datetime
);
CREATE VIEW ProductList AS SELECT p.*, c.CategoryName FROM Tbl_Product p LEFT JOIN Tbl_ProductCategory c ON c.CatePk = p.CateFk;
CREATE VIEW VWAvialProduct AS SELECT a.*, p.ProductName, p.Price FROM Tbl_AvailableProdQntt a LEFT JOIN Tbl_Product p ON p.ProductPk = a.productFk;
CREATE VIEW VWBulkInvoiceMaster AS SELECT b.*, r.Name, d.nameOfDist AS distCustname, CASE WHEN b.DistFk IS NULL THEN 0 ELSE 1 END AS IsOrderByDistributor FROM Tbl_BulkInvoiceMaster b LEFT JOIN Tbl_Registration r ON r.UID = b.UserPk LEFT JOIN Tbl_Distributor d ON d.dist_pk = b.DistFk;
CREATE VIEW VWBulkProdMaster AS SELECT bp.*, p.ProductName, p.Price FROM Tbl_BulkProductMaster bp LEFT JOIN Tbl_Product p ON p.ProductPk = bp.prodFk;
CREATE VIEW VWOrderProductMaster AS SELECT o.*, s.suppliername FROM tbl_OrderProduct o LEFT JOIN SupplierMaster s ON s.supplierpk = o.Supp_fk;
CREATE VIEW VWProductComplainMaster AS SELECT c.*, r.Name, p.ProductName FROM Tbl_Register_Complain_Master c LEFT JOIN Tbl_Registration r ON r.UID = c.userFk LEFT JOIN Tbl_Product p ON p.ProductPk = c.prodfk;
CREATE VIEW VWRecieveOrderSuppier AS SELECT rc.*, p.ProductName FROM Tbl_RecieveProdOrderMastre rc LEFT JOIN Tbl_Product p ON p.ProductPk = rc.prodFk;
CREATE VIEW VWSupplierPayMaster AS SELECT sp.*, s.suppliername FROM Tbl_SuppliearPaidMaster sp LEFT JOIN SupplierMaster s ON s.supplierpk = sp.SuppliearFk;
CREATE VIEW View_CartAndWishList AS SELECT cw.*, p.ProductName, p.Price, p.Discount, p.ProductImage, p.Quantity AS TotalNoOfProduct FROM Tbl_CartAndWishList cw JOIN Tbl_Product p ON p.ProductPk = cw.ProductFk;
CREATE VIEW View_OrderList AS SELECT o.*, r.Name, p.ProductName, p.ProductImage FROM Tbl_Order o LEFT JOIN Tbl_Registration r ON r.UID = o.UserFk LEFT JOIN Tbl_Product p ON p.ProductPk = o.ProductFk;
CREATE VIEW View_Referrals AS SELECT f.*, r.Name AS UserName FROM Tbl_Referral f LEFT JOIN Tbl_Registration r ON r.UID = f.UserFk;
CREATE VIEW VwOrderProdFromSupplierMaster AS SELECT po.*, p.ProductName FROM Tbl_PRoductOrderFromSupplier po LEFT JOIN Tbl_Product p ON p.ProductPk = po.prodfk;
CREATE VIEW VwReturnBukProduct AS SELECT rb.*, p.ProductName FROM Tbl_ReturnBulkProductQuantity rb LEFT JOIN Tbl_Product p ON p.ProductPk = rb.productfk;
CREATE VIEW vw_Fund2_master AS SELECT pm.*, r.Name, d.nameOfDist FROM PaymentMaster pm LEFT JOIN Tbl_Registration r ON r.UID = pm.cust_FK LEFT JOIN Tbl_Distributor d ON d.dist_pk = pm.DistFk;
CREATE VIEW vw_Purchase_expenses_master AS SELECT e.*, s.suppliername FROM Tbl_PurchaseExpenses e LEFT JOIN SupplierMaster s ON s.supplierpk = e.supllierFk;
CREATE VIEW vw_Sale_expenses_master AS SELECT e.*, r.Name FROM Tbl_SaleExpenses e LEFT JOIN Tbl_Registration r ON r.UID = e.customerFk;
CREATE VIEW VwProductComFault AS SELECT c.Complain_Pk AS ComplainFk, c.userFk AS Userfk, c.IsAsctive AS IsActive, c.ComplainDate AS cdate, c.complainNo, c.ProOrderNO, c.prodfk, p.ProductName, c.AllFaults, c.Description, c.damageQntt, c.Status FROM Tbl_Register_Complain_Master c LEFT JOIN Tbl_Product p ON p.ProductPk = c.prodfk;
-- Sign-ins that nothing in the application creates.
INSERT INTO Tbl_AdminLogin (Name, Email, Password, AdminType, IsActive) VALUES
    ('Admin', 'admin@cyvedex.local', 'admin123', 'Admin', 1),
    ('Finance Manager', 'finance@cyvedex.local', 'finance123', 'Finance Manager', 1),
    ('Inventory Manager', 'inventory@cyvedex.local', 'inventory123', 'Inventory Manager', 1),
    ('CRM Manager', 'crm@cyvedex.local', 'crm123', 'CRM Manager', 1),
    ('Admin Head', 'head@cyvedex.local', 'head123', 'Admin Head', 1);
INSERT INTO Tbl_DeliveryManMaster (delEmail, delpass, IsActive) VALUES ('delivery@cyvedex.local', 'delivery123', 1);
INSERT INTO Tbl_Distributor (nameOfDist, emailOfDist, passwordOfDist, IsActive) VALUES ('First Distributor', 'distributor@cyvedex.local', 'distributor123', 1);
