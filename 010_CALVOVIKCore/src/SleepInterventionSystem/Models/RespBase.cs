/*
 * A generic response envelope that holds a status code and message around a payload of type T.
 */
namespace SleepInterventionSystem.Models
{
    public class RespBase<T>
    {
        public int code { get; set; }
        public string msg { get; set; }
        public T data { get; set; }
    }
}
