/*
 * CRM enumerations; values are numbered from 0 in declaration order, so reordering members changes
 * their numbers and lookup ids.
 */
namespace PribeVik.Domain.Crm;

public enum CustomerType { Individual, Company }

public enum ContactType { Mobile, Landline, Email, WhatsApp }

public enum AddressType { Residential, Postal, Office }

public enum RelationshipType { Father, Mother, Spouse, Son, Daughter, Brother, Sister, Nominee, Other }

public enum LeadStatus { New, Contacted, Qualified, Converted, Lost }
