/*
 * Separate lookup DTO types per enum, each with only the LookupItemDto members.
 */
using PribeVik.Common.Models;

namespace PribeVik.Application.Crm.Services.Customers.Dtos;

public class ContactTypeLookupResDto : LookupItemDto;

public class AddressTypeLookupResDto : LookupItemDto;

public class RelationshipTypeLookupResDto : LookupItemDto;

public class CustomerTypeLookupResDto : LookupItemDto;
