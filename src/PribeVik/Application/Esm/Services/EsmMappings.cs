/*
 * Registers the Mapster rules the ESM services rely on for fields that do not match by name.
 * ModuleInitializer makes Register run once when the assembly loads, before any service adapts or
 * projects.
 */
using System.Runtime.CompilerServices;
using Mapster;
using PribeVik.Application.Esm.Services.Bookings.Dtos;
using PribeVik.Application.Esm.Services.PlotFiles.Dtos;
using PribeVik.Application.Esm.Services.PlotFileUserAllocations.Dtos;
using PribeVik.Application.Esm.Services.Vouchers.Dtos;
using PribeVik.Domain.Esm;

namespace PribeVik.Application.Esm.Services;

public static class EsmMappings
{
    [ModuleInitializer]
    public static void Register()
    {
        // Lets a rule set for a base destination type apply to derived types as well, so
        // GetBookingResDto gets the FileNo and CustomerName rules declared for
        // GetBookingListResDto.
        TypeAdapterConfig.GlobalSettings.AllowImplicitDestinationInheritance = true;
        // CustomerName stays null for a plot file with no CustomerId, so the mapping never reads
        // an absent Customer.
        TypeAdapterConfig<PlotFile, GetPlotFileListResDto>.NewConfig()
            .Map(d => d.CustomerName, s => s.CustomerId == null ? null : s.Customer.FirstName + " " + s.Customer.LastName);
        TypeAdapterConfig<Booking, GetBookingListResDto>.NewConfig().Map(d => d.FileNo, s => s.PlotFile.FileNo)
            .Map(d => d.CustomerName, s => s.Customer.FirstName + " " + s.Customer.LastName);
        TypeAdapterConfig<Voucher, GetVoucherListResDto>.NewConfig().Map(d => d.BookingNo, s => s.Booking.BookingNo);
        TypeAdapterConfig<PlotFileUserAllocation, PlotFileUserAllocationResDto>.NewConfig().Map(d => d.FileNo, s => s.PlotFile.FileNo)
            .Map(d => d.UserName, s => s.User.FirstName + " " + s.User.LastName);
    }
}
