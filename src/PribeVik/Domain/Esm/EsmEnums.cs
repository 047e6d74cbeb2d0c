/*
 * Enumerations for plot features, use types and the statuses of plot files, vouchers, bookings and
 * requests; ApplicationDbContext stores entity properties of these types by member name.
 */
namespace PribeVik.Domain.Esm;

public enum FeatureType { Corner, ParkFacing, MainBoulevard, WestOpen }

public enum PlotUseType { Residential, Commercial }

public enum PlotFileStatus { Available, Reserved, Booked, Merged }

public enum VoucherType { DownPayment, Installment }

public enum VoucherStatus { Pending, PartiallyPaid, Paid, Cancelled }

public enum BookingStatus { Active, Refunded, Merged }

public enum RequestStatus { Pending, Approved, Rejected }
