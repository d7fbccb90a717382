using System;
using RestSharp;

namespace SleepInterventionSystem.Helpers
{
    /// <summary>
    /// 服务器接口返回结果，Message 不为空表示失败
    /// </summary>
    public class WebAPIResponse
    {
        public int Code { get; set; }

        public string Message { get; set; }

        public object Response { get; set; }

        public Exception Exception { get; set; }

        public IRestResponse RestResponse { get; set; }
    }
}
