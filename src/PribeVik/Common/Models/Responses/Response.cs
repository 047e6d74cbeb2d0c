/*
 * Uniform result wrapper: a success flag and message, plus a typed result that Failure leaves at
 * its default value.
 */
namespace PribeVik.Common.Models.Responses;

public class Response
{
    public bool IsSuccess { get; set; }
    public string Message { get; set; }
}

public class Response<T> : Response
{
    public T Result { get; set; }

    public static Response<T> Success(T result, string message) => new() { IsSuccess = true, Result = result, Message = message };
    public static Response<T> Failure(string message) => new() { IsSuccess = false, Message = message };
}
