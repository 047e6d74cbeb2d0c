/*
 * Enumerations for bank account types, Gl account types, period status, journal sources and
 * status, and payment status, methods, instruments and clearing; entity properties of these types
 * are saved by member name.
 */
namespace PribeVik.Domain.Fms;

public enum BankAccountType { Current, Savings }

public enum GlAccountType { Asset, Liability, Equity, Revenue, Expense }

public enum GlPeriodStatus { Open, Closed }

public enum GlJournalSourceType { Manual, Payment, Booking, Refund }

public enum GlJournalStatus { Draft, Posted }

public enum PaymentStatus { Completed, Cancelled }

public enum PaymentMethod { Cash, Bank }

public enum PaymentInstrumentMethod { Cash, Cheque, PayOrder, DemandDraft, OnlineTransfer }

public enum PaymentClearingStatus { Pending, Cleared, Bounced }
