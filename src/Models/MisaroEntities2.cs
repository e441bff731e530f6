/*
 * Declares the Entity Framework 6 context through which the application reads and writes its data,
 * with one DbSet for each mapped entity type giving queries and change tracking for that type. The
 * class is partial: the other part, in SqliteConfiguration.cs, adds the attribute that selects the
 * SQLite provider configuration and the model-building override, so both parts must keep the same
 * namespace and name. Each context instance opens its connection from the named connection string.
 */
namespace CyveDex.Models
{
    using System.Data.Entity;

    public partial class MisaroEntities2 : DbContext
    {
        /// <summary>
        /// The "name=" form makes Entity Framework look up the connection string under that key in
        /// the application's configuration file and throw if the key is absent, instead of reading
        /// the text as a connection string or database name.
        /// </summary>
        public MisaroEntities2() : base("name=MisaroEntities2") { }

        /// <summary>
        /// The pluralizing convention is removed in OnModelCreating, so each set maps to a table
        /// named after its entity type, not after the property: PaymentMasters reads and writes the
        /// table PaymentMaster, which is the name the tests insert into with raw SQL.
        /// </summary>
        public virtual DbSet<PaymentMaster> PaymentMasters { get; set; }
        public virtual DbSet<ProductList> ProductLists { get; set; }
        public virtual DbSet<SupplierMaster> SupplierMasters { get; set; }
        public virtual DbSet<Tbl_Add_Fault> Tbl_Add_Fault { get; set; }
        public virtual DbSet<Tbl_Address> Tbl_Address { get; set; }
        public virtual DbSet<Tbl_AdminLogin> Tbl_AdminLogin { get; set; }
        public virtual DbSet<Tbl_AvailableProdQntt> Tbl_AvailableProdQntt { get; set; }
        public virtual DbSet<Tbl_Banner> Tbl_Banner { get; set; }
        public virtual DbSet<Tbl_BestDealBanner> Tbl_BestDealBanner { get; set; }
        public virtual DbSet<Tbl_BulkInvoiceMaster> Tbl_BulkInvoiceMaster { get; set; }
        public virtual DbSet<Tbl_BulkProductMaster> Tbl_BulkProductMaster { get; set; }
        public virtual DbSet<Tbl_CartAndWishList> Tbl_CartAndWishList { get; set; }
        public virtual DbSet<Tbl_ContactUs> Tbl_ContactUs { get; set; }
        public virtual DbSet<Tbl_DeliveryManMaster> Tbl_DeliveryManMaster { get; set; }
        public virtual DbSet<Tbl_DiscountBanner> Tbl_DiscountBanner { get; set; }
        public virtual DbSet<Tbl_Distributor> Tbl_Distributor { get; set; }
        public virtual DbSet<Tbl_Order> Tbl_Order { get; set; }
        public virtual DbSet<Tbl_PRoductOrderFromSupplier> Tbl_PRoductOrderFromSupplier { get; set; }
        public virtual DbSet<Tbl_Product> Tbl_Product { get; set; }
        public virtual DbSet<Tbl_ProductCategory> Tbl_ProductCategory { get; set; }
        public virtual DbSet<Tbl_ProductMultipleImages> Tbl_ProductMultipleImages { get; set; }
        public virtual DbSet<Tbl_PromoCode> Tbl_PromoCode { get; set; }
        public virtual DbSet<Tbl_PurchaseExpenses> Tbl_PurchaseExpenses { get; set; }
        public virtual DbSet<Tbl_RecieveProdOrderMastre> Tbl_RecieveProdOrderMastre { get; set; }
        public virtual DbSet<Tbl_Referral> Tbl_Referral { get; set; }
        public virtual DbSet<Tbl_Register_Complain_Master> Tbl_Register_Complain_Master { get; set; }
        public virtual DbSet<Tbl_Registration> Tbl_Registration { get; set; }
        public virtual DbSet<Tbl_RetunProduct> Tbl_RetunProduct { get; set; }
        public virtual DbSet<Tbl_ReturnBulkProductQuantity> Tbl_ReturnBulkProductQuantity { get; set; }
        public virtual DbSet<Tbl_SaleExpenses> Tbl_SaleExpenses { get; set; }
        public virtual DbSet<Tbl_SuppliearPaidMaster> Tbl_SuppliearPaidMaster { get; set; }
        public virtual DbSet<Tbl_UsePromoCode> Tbl_UsePromoCode { get; set; }
        /// <summary>
        /// Each of these sets also maps by type name, for example VWAvialProducts to
        /// VWAvialProduct, and the schema script decides what that database object is; EF6 still
        /// needs a key defined on every one of these types.
        /// </summary>
        public virtual DbSet<VWAvialProduct> VWAvialProducts { get; set; }
        public virtual DbSet<VWBulkInvoiceMaster> VWBulkInvoiceMasters { get; set; }
        public virtual DbSet<VWBulkProdMaster> VWBulkProdMasters { get; set; }
        public virtual DbSet<VWOrderProductMaster> VWOrderProductMasters { get; set; }
        public virtual DbSet<VWProductComplainMaster> VWProductComplainMasters { get; set; }
        public virtual DbSet<VWRecieveOrderSuppier> VWRecieveOrderSuppiers { get; set; }
        public virtual DbSet<VWSupplierPayMaster> VWSupplierPayMasters { get; set; }
        public virtual DbSet<View_CartAndWishList> View_CartAndWishList { get; set; }
        public virtual DbSet<View_OrderList> View_OrderList { get; set; }
        public virtual DbSet<View_Referrals> View_Referrals { get; set; }
        public virtual DbSet<VwOrderProdFromSupplierMaster> VwOrderProdFromSupplierMasters { get; set; }
        public virtual DbSet<VwProductComFault> VwProductComFaults { get; set; }
        public virtual DbSet<VwReturnBukProduct> VwReturnBukProducts { get; set; }
        /// <summary>
        /// The tests insert supplier orders into this table (Supp_fk, Invoice, Amount, Status,
        /// receive and return dates), and the Admin Head purchase and return pages read from it.
        /// </summary>
        public virtual DbSet<tbl_OrderProduct> tbl_OrderProduct { get; set; }
        public virtual DbSet<vw_Fund2_master> vw_Fund2_master { get; set; }
        public virtual DbSet<vw_Purchase_expenses_master> vw_Purchase_expenses_master { get; set; }
        public virtual DbSet<vw_Sale_expenses_master> vw_Sale_expenses_master { get; set; }
    }
}
