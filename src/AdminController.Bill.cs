/*
 * Builds the data for one bill page, either for a single order or for a bulk invoice, and puts it
 * in ViewBag for the default view. A null bulk id selects the single-order path and any value
 * selects the bulk path. Each path loads its invoice lines, the user's default delivery address
 * and registration when a user is known, then works out tax at 18 percent. Each path also encodes
 * a QR code holding the invoice number, tax and total, and stores it as PNG bytes in ViewBag.sec.
 */
using Spire.Xls;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Web.Hosting;
using System.Web.Mvc;
using System.Web.Security;
using CyveDex.Models;
using ZXing.Rendering;


namespace CyveDex.Controllers
{

    public partial class AdminController : Controller
    {
        #region ::Dealt Bill::


        //Dealt Bill
        public ActionResult Bill(int? ViewOrderNo, int? bulk,int? user)
        {
            // Without a session user name the request goes to the admin login before any database
            // query runs.
            if (Session["UserName"] == null)
            {
                return RedirectToAction("AdminLogin", "Home");
            }
            // Both lists are loaded before the branch; the single-order path uses only data and
            // the bulk path uses only bulkInvoices.
            var data = db.View_OrderList.Where(x => x.OrderNo == ViewOrderNo).ToList();
            var bulkInvoices = db.VWBulkInvoiceMasters.Where(x => x.IsActive == true && x.BulkPk == bulk).ToList();
      
            if (bulk == null)
                {
                View_OrderList order = data.Where(x => x.OrderNo == ViewOrderNo).FirstOrDefault();
                // The order is null when no row matches ViewOrderNo, so this line throws for an
                // unknown order.
                int UserId = int.Parse(order.UserFk.ToString());
                ViewBag.sdata = order;
                List<View_OrderList> Datad = data.Where(x => x.OrderNo == ViewOrderNo).ToList();
                ViewBag.OrderListByOrderNo = Datad;
                // SingleOrDefault gives null when the user has no active default address, and
                // throws if more than one matches.
                var datas = db.Tbl_Address.Where(x => x.IsDefault == true && x.IsActive == true && x.UserFk == UserId).SingleOrDefault();
                ViewBag.DeliveryAddress = datas;
                var Detial = db.Tbl_Registration.Where(x => x.UID == UserId && x.IsActive == true).SingleOrDefault();
                ViewBag.UserDetial = Detial;
                // Amount is the sum of price times quantity over the order's rows; for example 100
                // x 2 plus 50 x 1 gives 250, tax 45 and total 295.
                double? Amount = data.Sum(x => x.ProductPrice * (double?)x.OrderQuantity);
                double? tax = Amount * 0.18;
                int width = 250;
                int height = 250;
                var margin = 0;
                // The writer is asked for a 250 by 250 QR code with no quiet-zone margin, returned
                // as raw pixel data rather than an image.
                var qrwrt = new ZXing.BarcodeWriterPixelData
                {
                    Format = ZXing.BarcodeFormat.QR_CODE,

                    Options = new ZXing.QrCode.QrCodeEncodingOptions
                    {
                        Height = height,
                        Width = width,
                        Margin = margin
                    }
                };
                string qrContent = (" Sample Traders\n GSTIN : 00AAAAA0000A0Z0\n Invoice :") + order.Invoice + ("\n Total tax: ") + tax + ("\n Total Amount: ") + (Amount + tax) ?? "";
                PixelData pixelData = qrwrt.Write(qrContent);
                using (Bitmap bitmap = new Bitmap(pixelData.Width, pixelData.Height, PixelFormat.Format32bppRgb))
                {
                    using (MemoryStream stream = new MemoryStream())
                    {
                        // The bitmap is locked as 32 bits per pixel, matching the four bytes per
                        // pixel in ZXing's pixel array, so a flat byte copy lines the two up.
                        System.Drawing.Imaging.BitmapData bitmapData = bitmap.LockBits(new System.Drawing.Rectangle(0, 0, pixelData.Width, pixelData.Height), System.Drawing.Imaging.ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format32bppRgb);
                        try
                        {
                            System.Runtime.InteropServices.Marshal.Copy(pixelData.Pixels, 0, bitmapData.Scan0, pixelData.Pixels.Length);
                        }
                        finally
                        {
                            // Unlocking in finally keeps the bitmap usable for saving and disposal
                            // even if the copy throws.
                            bitmap.UnlockBits(bitmapData);
                        }
                        bitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                        // ToArray copies the stream's contents, so the PNG bytes stay valid after
                        // the stream and bitmap are disposed.
                        byte[] imageBytes = stream.ToArray();
                        ViewBag.sec = imageBytes;

                    }
                }
                return View();

            }
            else
            {
                VWBulkInvoiceMaster bulkInvoice = bulkInvoices.Where(ex => ex.IsActive == true && ex.BulkPk == bulk).FirstOrDefault();
                // The bulk invoice is null for an unknown bulk id, and this line then throws.
                List<VWBulkProdMaster> bulkProducts = db.VWBulkProdMasters.Where(x => x.isaCative == true && x.bulkFk == bulkInvoice.BulkPk).ToList();       
                ViewBag.OrderListByOrderNo2 = bulkProducts;
                ViewBag.sdata2 = bulkInvoice;
                
                // A bulk invoice with no user leaves DeliveryAddress and UserDetial unset in
                // ViewBag.
                if (bulkInvoice.UserPk != null)
                {
                    int UserId =Convert.ToInt32(bulkInvoice.UserPk);
                    var datas = db.Tbl_Address.Where(x => x.IsDefault == true && x.IsActive == true && x.UserFk == UserId).SingleOrDefault();
                    ViewBag.DeliveryAddress = datas;
                    var Detial = db.Tbl_Registration.Where(x => x.UID == UserId && x.IsActive == true).SingleOrDefault();
                    ViewBag.UserDetial = Detial;
                }

                
                int width = 250;
                int height = 250;
                var margin = 0;
                var qrwrt = new ZXing.BarcodeWriterPixelData
                {
                    Format = ZXing.BarcodeFormat.QR_CODE,

                    Options = new ZXing.QrCode.QrCodeEncodingOptions
                    {
                        Height = height,
                        Width = width,
                        Margin = margin
                    }
                };
                // Here tax comes from the stored TotalPrice instead of summing lines; a TotalPrice
                // of 1000 gives tax 180 and total 1180.
                string qrContent = (" Sample Traders\n GSTIN : 00AAAAA0000A0Z0\n Invoice :") +bulkInvoice.Invoice+ ("\n Total tax: ") + bulkInvoice.TotalPrice * 0.18 + ("\n Total Amount: ") + (bulkInvoice.TotalPrice + bulkInvoice.TotalPrice * 0.18) ?? "";
                PixelData pixelData = qrwrt.Write(qrContent);
                using (Bitmap bitmap = new Bitmap(pixelData.Width, pixelData.Height, PixelFormat.Format32bppRgb))
                {
                    using (MemoryStream stream = new MemoryStream())
                    {
                        System.Drawing.Imaging.BitmapData bitmapData = bitmap.LockBits(new System.Drawing.Rectangle(0, 0, pixelData.Width, pixelData.Height), System.Drawing.Imaging.ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format32bppRgb);
                        try
                        {
                            System.Runtime.InteropServices.Marshal.Copy(pixelData.Pixels, 0, bitmapData.Scan0, pixelData.Pixels.Length);
                        }
                        finally
                        {
                            bitmap.UnlockBits(bitmapData);
                        }
                        bitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                        byte[] imageBytes = stream.ToArray();
                        ViewBag.sec = imageBytes;

                    }
                }
                // Both paths return the same view, with different ViewBag keys for the invoice and
                // its lines (sdata and OrderListByOrderNo versus sdata2 and OrderListByOrderNo2),
                // while sec, DeliveryAddress and UserDetial are shared.
                return View();
            }
        }

        #endregion

    }


}
