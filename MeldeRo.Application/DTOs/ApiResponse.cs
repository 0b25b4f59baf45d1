/*
 * Generic response envelope holding a success flag, a message, typed Data and an untyped Error
 * object.
 */
using System.Text.Json.Serialization;

namespace MeldeRo.Application.DTOs;

public class ApiResponse<T>
{
    public bool Success { get; set; }
    public string Message { get; set; }
    public T Data { get; set; }
    public object Error { get; set; }
}
