/*
 * Plain data classes made only of get/set properties. Every class except
 * ExportToExcelOf_SaleRecord and FindOrderNo marks one property with [Key] as its identity.
 * Nullable value types let columns hold null, so a bool? flag has three states and a filter such
 * as IsActive == true skips both false and null. Many classes come in pairs, where one repeats
 * every property of another and adds name, product or supplier columns, as View_OrderList does for
 * Tbl_Order. The delivery controller reads the wider shapes for its dashboard and writes status
 * changes through the matching Tbl_ classes.
 */
namespace CyveDex.Models
{
    using System;
    using System.ComponentModel.DataAnnotations;
    public partial class ExportToExcelOf_SaleRecord
    {
        /// <summary>
        /// No [Key], and Amount, Tax and OrderNo are non-nullable, so an unset instance reports 0
        /// for each rather than null. Only Date can be null.
        /// </summary>
        public double Amount { get; set; }
        public double Tax { get; set; }
        public string Customer { get; set; }
        public int OrderNo { get; set; }
        public string Is_Distributor { get; set; }
        public string Invoice { get; set; }
        public DateTime? Date { get; set; }
    }

    public partial class FindOrderNo
    {
        /// <summary>
        /// A single nullable order number and no [Key].
        /// </summary>
        public int? OrderNo { get; set; }
    }

    public partial class PaymentMaster
    {
        /// <summary>
        /// vw_Fund2_master repeats every property here and adds Name and nameOfDist, so a column
        /// change here must be mirrored there.
        /// </summary>
        [Key] public int PaymentPk { get; set; }
        public int? cust_FK { get; set; }
        public int? DistFk { get; set; }
        public int? order_no { get; set; }
        public string fund_type { get; set; }
        public string PayMode { get; set; }
        public string transactid { get; set; }
        public string chequeno { get; set; }
        public string FundMaster { get; set; }
        public int? FundMasterFk { get; set; }
        public double? amount { get; set; }
        /// <summary>
        /// amount is numeric while amountfigure is a separate string; nothing in the class keeps
        /// the two in step.
        /// </summary>
        public string amountfigure { get; set; }
        public DateTime? transferdate { get; set; }
        public DateTime? cdate { get; set; }
    }

    public partial class ProductList
    {
        /// <summary>
        /// Same properties as Tbl_Product, in the same order, plus CategoryName at the end.
        /// </summary>
        [Key] public int ProductPk { get; set; }
        public string ProductName { get; set; }
        public double? Price { get; set; }
        public int? CateFk { get; set; }
        public int? Quantity { get; set; }
        public int? Discount { get; set; }
        public string Description { get; set; }
        public string ProductImage { get; set; }
        public DateTime? CreatedDate { get; set; }
        public bool? IsActive { get; set; }
        public bool? IsHotProduct { get; set; }
        public bool? IsTopProduct { get; set; }
        public bool? IsBestDealProduct { get; set; }
        public string CategoryName { get; set; }
    }

    public partial class SupplierMaster
    {
        /// <summary>
        /// suppliername is also the column that VWOrderProductMaster, vw_Purchase_expenses_master
        /// and VWSupplierPayMaster add to their table shapes.
        /// </summary>
        [Key] public int supplierpk { get; set; }
        public bool? isactive { get; set; }
        public string suppliername { get; set; }
    }

    public partial class Tbl_Add_Fault
    {
        [Key] public int FaultPk { get; set; }
        /// <summary>
        /// MasterType pairs a type string with the numeric MasterFk, the same pairing
        /// Tbl_Register_Complain_Master uses.
        /// </summary>
        public string MasterType { get; set; }
        public bool? IsActive { get; set; }
        public int? MasterFk { get; set; }
        public string faultDes { get; set; }
        public DateTime? cdate { get; set; }
    }

    public partial class Tbl_Address
    {
        [Key] public int AddPk { get; set; }
        public int? UserFk { get; set; }
        /// <summary>
        /// IsDefault and IsActive are separate nullable flags, so an address can be default yet
        /// inactive, or neither.
        /// </summary>
        public bool? IsDefault { get; set; }
        public bool? IsActive { get; set; }
        public string HouseNo { get; set; }
        public string District { get; set; }
        public string City { get; set; }
        /// <summary>
        /// Pincode is a string, so leading zeros are kept. Tbl_Order and Tbl_Registration carry
        /// their own address fields under the names Pincode/PinCode and Disctrict/District.
        /// </summary>
        public string Pincode { get; set; }
        public string Locality { get; set; }
        public DateTime? CreatedDate { get; set; }
    }

    public partial class Tbl_AdminLogin
    {
        [Key] public int AdminIdPk { get; set; }
        public bool? IsActive { get; set; }
        public string Password { get; set; }
        public string Email { get; set; }
        /// <summary>
        /// AdminType is free text; no enumeration in this class restricts its values.
        /// </summary>
        public string AdminType { get; set; }
        public string Name { get; set; }
    }

    public partial class Tbl_AvailableProdQntt
    {
        /// <summary>
        /// VWAvialProduct repeats every property here and adds ProductName and Price. availQntt and
        /// minQntt are independent nullable counts that the class never compares.
        /// </summary>
        [Key] public int AvailPk { get; set; }
        public int? productFk { get; set; }
        public int? availQntt { get; set; }
        public int? minQntt { get; set; }
        public string orderBy { get; set; }
        public int? orderMasterFk { get; set; }
        public bool? IsActive { get; set; }
        public DateTime? cdate { get; set; }
    }

    public partial class Tbl_Banner
    {
        /// <summary>
        /// IsActive and BannerActive are two separate flags, and a query must choose which one, or
        /// both, it checks. Tbl_DiscountBanner uses the same pair.
        /// </summary>
        [Key] public int BannerPk { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string BannerImage { get; set; }
        public DateTime? CreatedDate { get; set; }
        public bool? IsActive { get; set; }
        public bool? BannerActive { get; set; }
    }

    public partial class Tbl_BestDealBanner
    {
        [Key] public int BDBPk { get; set; }
        public bool? IsActive { get; set; }
        /// <summary>
        /// ActiveBanner takes the place that BannerActive has in Tbl_Banner and Tbl_DiscountBanner,
        /// so code shared across banner types must map the differing name.
        /// </summary>
        public bool? ActiveBanner { get; set; }
        public string Title { get; set; }
        public string BannerImage { get; set; }
        public DateTime? CreatedDate { get; set; }
    }

    public partial class Tbl_BulkInvoiceMaster
    {
        /// <summary>
        /// DeliveryMaster.Delivered loads rows by BulkPk and DeliveryFk, changes Status from
        /// "Pending" to "Delivered" and sets recieveDate to the current time. VWBulkInvoiceMaster
        /// repeats every property and adds Name, distCustname and IsOrderByDistributor.
        /// </summary>
        [Key] public int BulkPk { get; set; }
        public bool? IsActive { get; set; }
        public bool? isSeen { get; set; }
        public int? UserPk { get; set; }
        /// <summary>
        /// Free text compared as an exact string. The delivery update picks up only "Pending", so
        /// any other spelling or letter case is left unchanged.
        /// </summary>
        public string Status { get; set; }
        public DateTime? recieveDate { get; set; }
        public int? DistFk { get; set; }
        /// <summary>
        /// DistFk and DistributorFk are two separate columns, and the class does not tie them
        /// together.
        /// </summary>
        public int? DistributorFk { get; set; }
        public int? OrderNo { get; set; }
        public string Invoice { get; set; }
        public DateTime? cDate { get; set; }
        public string OrderFrom { get; set; }
        public double? TotalPrice { get; set; }
        public DateTime? DeliverDate { get; set; }
        /// <summary>
        /// Must equal the session's dlpk for the delivery update to touch this row or for it to
        /// appear on that user's dashboard.
        /// </summary>
        public int? DeliveryFk { get; set; }
        public double? percentage { get; set; }
        public string isTransferFromInventory { get; set; }
    }

    public partial class Tbl_BulkProductMaster
    {
        /// <summary>
        /// VWBulkProdMaster repeats every property and adds ProductName and Price. orderQntt,
        /// recieveQntt, remailQntt, ReplaceQntt and sendQntt are separate nullable counts, and any
        /// relation among them is kept by the code that writes them, not here.
        /// </summary>
        [Key] public int BukProd_Pk { get; set; }
        public int? prodFk { get; set; }
        public int? bulkFk { get; set; }
        public bool? isaCative { get; set; }
        public int? userFk { get; set; }
        public int? distFk { get; set; }
        public int? orderQntt { get; set; }
        public DateTime? cdate { get; set; }
        public int? recieveQntt { get; set; }
        public int? remailQntt { get; set; }
        public int? ReplaceQntt { get; set; }
        public int? sendQntt { get; set; }
    }

    public partial class Tbl_CartAndWishList
    {
        /// <summary>
        /// One row carries both IsCart and IsWish with separate CartDate and WishDate, so a single
        /// row can be in the cart and on the wish list at once. View_CartAndWishList repeats every
        /// property and adds product columns.
        /// </summary>
        [Key] public int CartWishPk { get; set; }
        public int? ProductFk { get; set; }
        public int? UserFk { get; set; }
        public bool? IsOrdered { get; set; }
        public bool? IsCart { get; set; }
        public int? Quantity { get; set; }
        public DateTime? CartDate { get; set; }
        public bool? IsWish { get; set; }
        public DateTime? WishDate { get; set; }
    }

    public partial class Tbl_ContactUs
    {
        /// <summary>
        /// Each message is stored as plain strings with a creation time and an IsActive flag.
        /// </summary>
        [Key] public int ContactPk { get; set; }
        public DateTime? CreatedDate { get; set; }
        public bool? IsActive { get; set; }
        public string Name { get; set; }
        public string PhoneNo { get; set; }
        public string Email { get; set; }
        public string Subject { get; set; }
        public string Message { get; set; }
    }

    public partial class Tbl_DeliveryManMaster
    {
        [Key] public int DeliveryManPk { get; set; }
        public bool? IsActive { get; set; }
        public string delpass { get; set; }
        public string delEmail { get; set; }
    }

    public partial class Tbl_DiscountBanner
    {
        [Key] public int DBannerPk { get; set; }
        public string BannerImage { get; set; }
        public string Title { get; set; }
        /// <summary>
        /// Discount is a whole number (int?), unlike the double? prices used elsewhere.
        /// </summary>
        public int? Discount { get; set; }
        public string Description { get; set; }
        public DateTime? CreatedDate { get; set; }
        public bool? IsActive { get; set; }
        public bool? BannerActive { get; set; }
    }

    public partial class Tbl_Distributor
    {
        /// <summary>
        /// Every column except the key and IsActive carries the OfDist suffix; nameOfDist is also
        /// the column vw_Fund2_master adds to the payment shape.
        /// </summary>
        [Key] public int dist_pk { get; set; }
        public bool? IsActive { get; set; }
        public string passwordOfDist { get; set; }
        public string emailOfDist { get; set; }
        public string nameOfDist { get; set; }
    }

    public partial class Tbl_Order
    {
        /// <summary>
        /// Several rows can share one OrderNo. Delivered updates every row with the given OrderNo
        /// and DeliveryFk, and the dashboard keeps only the highest OrderPk per OrderNo.
        /// View_OrderList repeats every property and adds Name, ProductName and ProductImage.
        /// </summary>
        [Key] public int OrderPk { get; set; }
        public bool? IsSeen { get; set; }
        /// <summary>
        /// Compared as an exact string. Delivered changes only "Pending" to "Delivered" and sets
        /// CompleteOrderDate at the same moment, leaving any other status and its date untouched.
        /// </summary>
        public string OrderStatus { get; set; }
        /// <summary>
        /// Nullable, so in the dashboard's in-memory grouping all rows with a null OrderNo fall
        /// into one group and only one of them is shown.
        /// </summary>
        public int? OrderNo { get; set; }
        public double? ProductPrice { get; set; }
        public int? OrderQuantity { get; set; }
        public DateTime? CompleteOrderDate { get; set; }
        public int? UserFk { get; set; }
        public int? ProductFk { get; set; }
        /// <summary>
        /// ProductPrice, ProductTaxPrice and TaxPersent are stored separately; no computation in
        /// this class links them.
        /// </summary>
        public double? ProductTaxPrice { get; set; }
        public string CouponCodeName { get; set; }
        /// <summary>
        /// CouponDiscountPrice is int? while prices are double?, so copying a fractional amount
        /// here needs an explicit cast, which drops the fraction.
        /// </summary>
        public int? CouponDiscountPrice { get; set; }
        public string PaymentStatus { get; set; }
        public string PaymentMethod { get; set; }
        public DateTime? OrderDate { get; set; }
        public string HouseNo { get; set; }
        public string Locality { get; set; }
        public string Disctrict { get; set; }
        public string City { get; set; }
        public string Pincode { get; set; }
        public double? TaxPersent { get; set; }
        public string TaxtType { get; set; }
        /// <summary>
        /// Checked independently of OrderStatus, so one Delivered call flips both when both are
        /// "Pending", and flips this one alone when OrderStatus is already something else.
        /// </summary>
        public string ReturnStatus { get; set; }
        public int? TomorrowCompleteDateHours { get; set; }
        public int? DeliveryFk { get; set; }
        /// <summary>
        /// Orders the dashboard's order list newest first, after one row has been picked per
        /// OrderNo.
        /// </summary>
        public DateTime? DeliveryDate { get; set; }
        public string Feedback { get; set; }
        public DateTime? ReturnDate { get; set; }
        public string ReturnAndChangeReasion { get; set; }
        public int? Rating { get; set; }
        public string isTransferFromInventory { get; set; }
        public string Invoice { get; set; }
    }

    public partial class tbl_OrderProduct
    {
        /// <summary>
        /// VWOrderProductMaster repeats every property here and adds suppliername. Order_date,
        /// Recieve_date and Return_date are separate nullable dates with no ordering rule in this
        /// class.
        /// </summary>
        [Key] public int Oerder_pk { get; set; }
        public bool? IsActive { get; set; }
        public int? Supp_fk { get; set; }
        public int? SupOrderNo { get; set; }
        public string InvoiceDoc { get; set; }
        public string Invoice { get; set; }
        public double? Amount { get; set; }
        public double? TaxOfOrder { get; set; }
        public string Status { get; set; }
        public string OrderBY { get; set; }
        public DateTime? Order_date { get; set; }
        public DateTime? Recieve_date { get; set; }
        public DateTime? Return_date { get; set; }
    }

    public partial class Tbl_Product
    {
        /// <summary>
        /// IsHotProduct, IsTopProduct and IsBestDealProduct are independent nullable flags, so one
        /// product can belong to several of those groups at once.
        /// </summary>
        [Key] public int ProductPk { get; set; }
        public string ProductName { get; set; }
        public double? Price { get; set; }
        public int? CateFk { get; set; }
        public int? Quantity { get; set; }
        public int? Discount { get; set; }
        public string Description { get; set; }
        public string ProductImage { get; set; }
        public DateTime? CreatedDate { get; set; }
        public bool? IsActive { get; set; }
        public bool? IsHotProduct { get; set; }
        public bool? IsTopProduct { get; set; }
        public bool? IsBestDealProduct { get; set; }
    }

    public partial class Tbl_ProductCategory
    {
        [Key] public int CatePk { get; set; }
        public bool? IsActive { get; set; }
        /// <summary>
        /// A category row holds a name, a description, a creation time and an IsActive flag.
        /// </summary>
        public string CategoryName { get; set; }
        public string Description { get; set; }
        public DateTime? CreatedDate { get; set; }
    }

    public partial class Tbl_ProductMultipleImages
    {
        [Key] public int PMImagePk { get; set; }
        public int? ProductFk { get; set; }
        /// <summary>
        /// Exactly four image strings per row rather than a list, so code reading them checks each
        /// slot separately.
        /// </summary>
        public string Image1 { get; set; }
        public string Image2 { get; set; }
        public string Image3 { get; set; }
        public string Image4 { get; set; }
        public DateTime? CreatedDate { get; set; }
        public bool? IsActive { get; set; }
    }

    public partial class Tbl_PRoductOrderFromSupplier
    {
        /// <summary>
        /// VwOrderProdFromSupplierMaster repeats every property and adds ProductName. The ordered,
        /// received, available, remaining and returned quantities are separate nullable columns,
        /// and none is derived from the others here.
        /// </summary>
        [Key] public int OrderSuplierProPK { get; set; }
        public int? OrderFk { get; set; }
        public int? prodfk { get; set; }
        public bool? IsActive { get; set; }
        public int? OrderNOs { get; set; }
        public int? OrderQuantity { get; set; }
        public DateTime? OrderDate { get; set; }
        public int? RecieveQuantity { get; set; }
        public int? Avial_qntt { get; set; }
        public int? RemindQuantity { get; set; }
        public DateTime? RecieveDate { get; set; }
        public int? ReturnQuantity { get; set; }
        public DateTime? Returndate { get; set; }
    }

    public partial class Tbl_PromoCode
    {
        [Key] public int PromoPk { get; set; }
        public bool? IsActive { get; set; }
        public string PromoName { get; set; }
        /// <summary>
        /// PromoPrice is double?, while Tbl_Order keeps an applied coupon as CouponCodeName plus an
        /// int? CouponDiscountPrice.
        /// </summary>
        public double? PromoPrice { get; set; }
        public string PromoDescription { get; set; }
        public DateTime? CreatedDate { get; set; }
    }

    public partial class Tbl_PurchaseExpenses
    {
        /// <summary>
        /// vw_Purchase_expenses_master repeats every property and adds suppliername. MasterBy and
        /// MasterFk pair a type string with a numeric id.
        /// </summary>
        [Key] public int PurchaseExpensePk { get; set; }
        public int? orderNo { get; set; }
        public bool? IsActive { get; set; }
        public int? MasterFk { get; set; }
        public string MasterBy { get; set; }
        public double? ExAmount { get; set; }
        public int? customerFk { get; set; }
        public int? supllierFk { get; set; }
        public string ExpenseType { get; set; }
        public string Remark { get; set; }
        public DateTime? cdate { get; set; }
    }

    public partial class Tbl_RecieveProdOrderMastre
    {
        /// <summary>
        /// VWRecieveOrderSuppier repeats every property here and adds ProductName.
        /// </summary>
        [Key] public int RecievePk { get; set; }
        public int? prodFk { get; set; }
        public int? ProdOrderNo { get; set; }
        public int? orderFk { get; set; }
        public int? recieveQntt { get; set; }
        public DateTime? recieveDate { get; set; }
        public bool? IsActive { get; set; }
    }

    public partial class Tbl_Referral
    {
        /// <summary>
        /// View_Referrals repeats every property and adds UserName, so Name here and UserName there
        /// are different columns.
        /// </summary>
        [Key] public int RefPk { get; set; }
        public string Name { get; set; }
        public string PhoneNo { get; set; }
        public int? UserFk { get; set; }
        public DateTime? CreatedDate { get; set; }
        public bool? IsActive { get; set; }
    }

    public partial class Tbl_Register_Complain_Master
    {
        /// <summary>
        /// Delivered matches rows by Complain_Pk, DeliverUserFk and Status "Pending" and sets
        /// Status to "Delivered". Unlike the order and bulk updates, it records no date.
        /// VWProductComplainMaster repeats every property and adds Name and ProductName.
        /// </summary>
        [Key] public int Complain_Pk { get; set; }
        public string MasterType { get; set; }
        public int? userFk { get; set; }
        public string Status { get; set; }
        /// <summary>
        /// The dashboard lists a complaint only when this flag is true; null counts as not set.
        /// </summary>
        public bool? IsAsctive { get; set; }
        public int? MasterFk { get; set; }
        public int? complainNo { get; set; }
        public int? ProOrderNO { get; set; }
        public int? prodfk { get; set; }
        public string OtpOfOrder { get; set; }
        public string OrderType { get; set; }
        public int? damageQntt { get; set; }
        public string AllFaults { get; set; }
        public string Description { get; set; }
        public DateTime? ComplainDate { get; set; }
        /// <summary>
        /// Matched against the session's dlpk by both the dashboard and the delivery update.
        /// </summary>
        public int? DeliverUserFk { get; set; }
        public DateTime? DeliverDate { get; set; }
        public DateTime? ClosingDate { get; set; }
        public bool? IsForward { get; set; }
        public string isTransferFromInventory { get; set; }
    }

    public partial class Tbl_Registration
    {
        /// <summary>
        /// Keyed by UID. PinCode and District here are spelled differently from Tbl_Order's Pincode
        /// and Disctrict, so copying an address between the two must map the names by hand.
        /// </summary>
        [Key] public int UID { get; set; }
        public bool? IsActive { get; set; }
        public string District { get; set; }
        public string City { get; set; }
        public string PinCode { get; set; }
        public string HouseNo { get; set; }
        public string Locality { get; set; }
        public string Profile { get; set; }
        public string Email { get; set; }
        public string Name { get; set; }
        public string PhoneNo { get; set; }
        public DateTime? CreatedDate { get; set; }
        public string Password { get; set; }
        public string uniqId { get; set; }
    }

    public partial class Tbl_RetunProduct
    {
        [Key] public int ReturnOrderPk { get; set; }
        public int? ProductFk { get; set; }
        public int? UserFk { get; set; }
        /// <summary>
        /// IsAvtive is this class's active flag, and ReturnStatus is free text, like
        /// Tbl_Order.ReturnStatus.
        /// </summary>
        public bool? IsAvtive { get; set; }
        public int? OrderFk { get; set; }
        public string ReturnStatus { get; set; }
        public DateTime? ReturnDate { get; set; }
    }

    public partial class Tbl_ReturnBulkProductQuantity
    {
        /// <summary>
        /// VwReturnBukProduct repeats every property and adds ProductName. bulkFk and bulkProdFK
        /// are two separate ids.
        /// </summary>
        [Key] public int RetPk { get; set; }
        public int? userfk { get; set; }
        public string OrderBY { get; set; }
        public int? OrderMasterFk { get; set; }
        public int? retquantities { get; set; }
        public int? bulkProdFK { get; set; }
        public int? bulkFk { get; set; }
        public int? productfk { get; set; }
        public DateTime? retrunDate { get; set; }
    }

    public partial class Tbl_SaleExpenses
    {
        /// <summary>
        /// vw_Sale_expenses_master repeats every property and adds Name. The amount here is
        /// ExAmounts, while Tbl_PurchaseExpenses uses ExAmount.
        /// </summary>
        [Key] public int SaleExPk { get; set; }
        public bool? IsActive { get; set; }
        public int? customerFk { get; set; }
        public double? ExAmounts { get; set; }
        public string ExpenseType { get; set; }
        public string Remark { get; set; }
        public int? OrderNos { get; set; }
        public int? masterFk { get; set; }
        public string MasterBy { get; set; }
        public DateTime? cDate { get; set; }
    }

    public partial class Tbl_SuppliearPaidMaster
    {
        /// <summary>
        /// VWSupplierPayMaster repeats every property and adds suppliername. transactioNo and
        /// cheqNo are separate strings, and PayMode is free text.
        /// </summary>
        [Key] public int SupPaidPk { get; set; }
        public int? SuppliearFk { get; set; }
        public string transactioNo { get; set; }
        public string cheqNo { get; set; }
        public string PayMode { get; set; }
        public double? Amount { get; set; }
        public string Desription { get; set; }
        public DateTime? PayDate { get; set; }
        public bool? IsActive { get; set; }
    }

    public partial class Tbl_UsePromoCode
    {
        /// <summary>
        /// Links UserFk and PromoFk, with an IsUsePromo flag beside IsActive. The class sets no
        /// limit on how many rows one user and promo pair may have.
        /// </summary>
        [Key] public int UsePromoPk { get; set; }
        public bool? IsActive { get; set; }
        public int? UserFk { get; set; }
        public int? PromoFk { get; set; }
        public bool? IsUsePromo { get; set; }
        public DateTime? CreatedDate { get; set; }
    }

    public partial class View_CartAndWishList
    {
        [Key] public int CartWishPk { get; set; }
        public int? ProductFk { get; set; }
        public int? UserFk { get; set; }
        public bool? IsOrdered { get; set; }
        public bool? IsCart { get; set; }
        public int? Quantity { get; set; }
        public DateTime? CartDate { get; set; }
        public bool? IsWish { get; set; }
        public DateTime? WishDate { get; set; }
        public string ProductName { get; set; }
        public double? Price { get; set; }
        public int? Discount { get; set; }
        public string ProductImage { get; set; }
        /// <summary>
        /// TotalNoOfProduct exists only on this shape and is not computed by the class.
        /// </summary>
        public int? TotalNoOfProduct { get; set; }
    }

    public partial class View_OrderList
    {
        /// <summary>
        /// The dashboard loads every row for one delivery user, groups them in memory by OrderNo
        /// and keeps the highest OrderPk per group. Name, ProductName and ProductImage therefore
        /// come from that single row, even when the order spans several products.
        /// </summary>
        [Key] public int OrderPk { get; set; }
        public bool? IsSeen { get; set; }
        public string OrderStatus { get; set; }
        public int? OrderNo { get; set; }
        public double? ProductPrice { get; set; }
        public int? OrderQuantity { get; set; }
        public DateTime? CompleteOrderDate { get; set; }
        public int? UserFk { get; set; }
        public int? ProductFk { get; set; }
        public double? ProductTaxPrice { get; set; }
        public string CouponCodeName { get; set; }
        public int? CouponDiscountPrice { get; set; }
        public string PaymentStatus { get; set; }
        public string PaymentMethod { get; set; }
        public DateTime? OrderDate { get; set; }
        public string HouseNo { get; set; }
        public string Locality { get; set; }
        public string Disctrict { get; set; }
        public string City { get; set; }
        public string Pincode { get; set; }
        public double? TaxPersent { get; set; }
        public string TaxtType { get; set; }
        public string ReturnStatus { get; set; }
        public int? TomorrowCompleteDateHours { get; set; }
        public int? DeliveryFk { get; set; }
        public DateTime? DeliveryDate { get; set; }
        public string Feedback { get; set; }
        public DateTime? ReturnDate { get; set; }
        public string ReturnAndChangeReasion { get; set; }
        public int? Rating { get; set; }
        public string isTransferFromInventory { get; set; }
        public string Invoice { get; set; }
        public string Name { get; set; }
        public string ProductName { get; set; }
        public string ProductImage { get; set; }
    }

    public partial class View_Referrals
    {
        [Key] public int RefPk { get; set; }
        public string Name { get; set; }
        public string PhoneNo { get; set; }
        public int? UserFk { get; set; }
        public DateTime? CreatedDate { get; set; }
        public bool? IsActive { get; set; }
        public string UserName { get; set; }
    }

    public partial class vw_Fund2_master
    {
        /// <summary>
        /// Repeats every PaymentMaster property and adds Name and nameOfDist.
        /// </summary>
        [Key] public int PaymentPk { get; set; }
        public int? cust_FK { get; set; }
        public int? DistFk { get; set; }
        public int? order_no { get; set; }
        public string fund_type { get; set; }
        public string PayMode { get; set; }
        public string transactid { get; set; }
        public string chequeno { get; set; }
        public string FundMaster { get; set; }
        public int? FundMasterFk { get; set; }
        public double? amount { get; set; }
        public string amountfigure { get; set; }
        public DateTime? transferdate { get; set; }
        public DateTime? cdate { get; set; }
        public string Name { get; set; }
        public string nameOfDist { get; set; }
    }

    public partial class vw_Purchase_expenses_master
    {
        /// <summary>
        /// Repeats every Tbl_PurchaseExpenses property and adds suppliername.
        /// </summary>
        [Key] public int PurchaseExpensePk { get; set; }
        public int? orderNo { get; set; }
        public bool? IsActive { get; set; }
        public int? MasterFk { get; set; }
        public string MasterBy { get; set; }
        public double? ExAmount { get; set; }
        public int? customerFk { get; set; }
        public int? supllierFk { get; set; }
        public string ExpenseType { get; set; }
        public string Remark { get; set; }
        public DateTime? cdate { get; set; }
        public string suppliername { get; set; }
    }

    public partial class vw_Sale_expenses_master
    {
        /// <summary>
        /// Repeats every Tbl_SaleExpenses property and adds Name.
        /// </summary>
        [Key] public int SaleExPk { get; set; }
        public bool? IsActive { get; set; }
        public int? customerFk { get; set; }
        public double? ExAmounts { get; set; }
        public string ExpenseType { get; set; }
        public string Remark { get; set; }
        public int? OrderNos { get; set; }
        public int? masterFk { get; set; }
        public string MasterBy { get; set; }
        public DateTime? cDate { get; set; }
        public string Name { get; set; }
    }

    public partial class VWAvialProduct
    {
        [Key] public int AvailPk { get; set; }
        public int? productFk { get; set; }
        public int? availQntt { get; set; }
        public int? minQntt { get; set; }
        public string orderBy { get; set; }
        public int? orderMasterFk { get; set; }
        public bool? IsActive { get; set; }
        public DateTime? cdate { get; set; }
        public string ProductName { get; set; }
        /// <summary>
        /// Price is double?, like Tbl_Product.Price.
        /// </summary>
        public double? Price { get; set; }
    }

    public partial class VWBulkInvoiceMaster
    {
        /// <summary>
        /// The dashboard shows only rows with IsActive true and DeliveryFk equal to the session
        /// user, newest DeliverDate first, so a row whose IsActive is null or false stays hidden
        /// whatever its Status.
        /// </summary>
        [Key] public int BulkPk { get; set; }
        public bool? IsActive { get; set; }
        public bool? isSeen { get; set; }
        public int? UserPk { get; set; }
        public string Status { get; set; }
        public DateTime? recieveDate { get; set; }
        public int? DistFk { get; set; }
        public int? DistributorFk { get; set; }
        public int? OrderNo { get; set; }
        public string Invoice { get; set; }
        public DateTime? cDate { get; set; }
        public string OrderFrom { get; set; }
        public double? TotalPrice { get; set; }
        public DateTime? DeliverDate { get; set; }
        public int? DeliveryFk { get; set; }
        public double? percentage { get; set; }
        public string isTransferFromInventory { get; set; }
        public string Name { get; set; }
        public string distCustname { get; set; }
        public bool? IsOrderByDistributor { get; set; }
    }

    public partial class VWBulkProdMaster
    {
        /// <summary>
        /// Repeats every Tbl_BulkProductMaster property and adds ProductName and Price.
        /// </summary>
        [Key] public int BukProd_Pk { get; set; }
        public int? prodFk { get; set; }
        public int? bulkFk { get; set; }
        public bool? isaCative { get; set; }
        public int? userFk { get; set; }
        public int? distFk { get; set; }
        public int? orderQntt { get; set; }
        public DateTime? cdate { get; set; }
        public int? recieveQntt { get; set; }
        public int? remailQntt { get; set; }
        public int? ReplaceQntt { get; set; }
        public int? sendQntt { get; set; }
        public string ProductName { get; set; }
        public double? Price { get; set; }
    }

    public partial class VwOrderProdFromSupplierMaster
    {
        /// <summary>
        /// Repeats every Tbl_PRoductOrderFromSupplier property and adds ProductName.
        /// </summary>
        [Key] public int OrderSuplierProPK { get; set; }
        public int? OrderFk { get; set; }
        public int? prodfk { get; set; }
        public bool? IsActive { get; set; }
        public int? OrderNOs { get; set; }
        public int? OrderQuantity { get; set; }
        public DateTime? OrderDate { get; set; }
        public int? RecieveQuantity { get; set; }
        public int? Avial_qntt { get; set; }
        public int? RemindQuantity { get; set; }
        public DateTime? RecieveDate { get; set; }
        public int? ReturnQuantity { get; set; }
        public DateTime? Returndate { get; set; }
        public string ProductName { get; set; }
    }

    public partial class VWOrderProductMaster
    {
        /// <summary>
        /// Repeats every tbl_OrderProduct property and adds suppliername.
        /// </summary>
        [Key] public int Oerder_pk { get; set; }
        public bool? IsActive { get; set; }
        public int? Supp_fk { get; set; }
        public int? SupOrderNo { get; set; }
        public string InvoiceDoc { get; set; }
        public string Invoice { get; set; }
        public double? Amount { get; set; }
        public double? TaxOfOrder { get; set; }
        public string Status { get; set; }
        public string OrderBY { get; set; }
        public DateTime? Order_date { get; set; }
        public DateTime? Recieve_date { get; set; }
        public DateTime? Return_date { get; set; }
        public string suppliername { get; set; }
    }

    public partial class VwProductComFault
    {
        /// <summary>
        /// Keyed by ComplainFk. It shares complainNo, ProOrderNO, prodfk, AllFaults, Description,
        /// damageQntt and Status with Tbl_Register_Complain_Master and adds ProductName, but its
        /// user and active columns are named Userfk and IsActive.
        /// </summary>
        [Key] public int ComplainFk { get; set; }
        public int? Userfk { get; set; }
        public bool? IsActive { get; set; }
        public DateTime? cdate { get; set; }
        public int? complainNo { get; set; }
        public int? ProOrderNO { get; set; }
        public int? prodfk { get; set; }
        public string ProductName { get; set; }
        public string AllFaults { get; set; }
        public string Description { get; set; }
        public int? damageQntt { get; set; }
        public string Status { get; set; }
    }

    public partial class VWProductComplainMaster
    {
        /// <summary>
        /// The dashboard filter is IsAsctive == true and DeliverUserFk equal to the session user,
        /// newest DeliverDate first.
        /// </summary>
        [Key] public int Complain_Pk { get; set; }
        public string MasterType { get; set; }
        public int? userFk { get; set; }
        public string Status { get; set; }
        public bool? IsAsctive { get; set; }
        public int? MasterFk { get; set; }
        public int? complainNo { get; set; }
        public int? ProOrderNO { get; set; }
        public int? prodfk { get; set; }
        public string OtpOfOrder { get; set; }
        public string OrderType { get; set; }
        public int? damageQntt { get; set; }
        public string AllFaults { get; set; }
        public string Description { get; set; }
        public DateTime? ComplainDate { get; set; }
        public int? DeliverUserFk { get; set; }
        public DateTime? DeliverDate { get; set; }
        public DateTime? ClosingDate { get; set; }
        public bool? IsForward { get; set; }
        public string isTransferFromInventory { get; set; }
        public string Name { get; set; }
        public string ProductName { get; set; }
    }

    public partial class VWRecieveOrderSuppier
    {
        /// <summary>
        /// Repeats every Tbl_RecieveProdOrderMastre property and adds ProductName.
        /// </summary>
        [Key] public int RecievePk { get; set; }
        public int? prodFk { get; set; }
        public int? ProdOrderNo { get; set; }
        public int? orderFk { get; set; }
        public int? recieveQntt { get; set; }
        public DateTime? recieveDate { get; set; }
        public bool? IsActive { get; set; }
        public string ProductName { get; set; }
    }

    public partial class VwReturnBukProduct
    {
        /// <summary>
        /// Repeats every Tbl_ReturnBulkProductQuantity property and adds ProductName.
        /// </summary>
        [Key] public int RetPk { get; set; }
        public int? userfk { get; set; }
        public string OrderBY { get; set; }
        public int? OrderMasterFk { get; set; }
        public int? retquantities { get; set; }
        public int? bulkProdFK { get; set; }
        public int? bulkFk { get; set; }
        public int? productfk { get; set; }
        public DateTime? retrunDate { get; set; }
        public string ProductName { get; set; }
    }

    public partial class VWSupplierPayMaster
    {
        /// <summary>
        /// Repeats every Tbl_SuppliearPaidMaster property and adds suppliername.
        /// </summary>
        [Key] public int SupPaidPk { get; set; }
        public int? SuppliearFk { get; set; }
        public string transactioNo { get; set; }
        public string cheqNo { get; set; }
        public string PayMode { get; set; }
        public double? Amount { get; set; }
        public string Desription { get; set; }
        public DateTime? PayDate { get; set; }
        public bool? IsActive { get; set; }
        public string suppliername { get; set; }
    }
}
