/*
 * Base for per-server reply parsers. ApiRequestManager calls ProcessResponse first and
 * ProcessErrorResponse only if that throws. Callers pick one of the four shared instances through
 * RpcAddress.
 */
using System;

namespace BRITEVEX.Shared.API.Infra.Communicators
{
    public abstract class ServerCommunicator
    {
        public static readonly ServerCommunicator Main = new MainServerCommunicator();
        public static readonly ServerCommunicator Infrastructure = new ClientApiServerCommunicator();
        public static readonly ServerCommunicator Coupon = new CouponServerCommunicator();
        public static readonly ServerCommunicator CouponNew = new CouponNewServerCommunicator();

        public abstract UniformResponse<T> ProcessResponse<T>(Func<Type, object> responseDataDelegate);
        public abstract UniformResponse<T> ProcessErrorResponse<T>(Func<Type, object> responseDataDelegate);
    }
}
