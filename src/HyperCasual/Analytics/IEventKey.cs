/*
 * Describes an analytics event by its name, parameter names, types and count, and a main-parameter
 * index.
 */
using System;

namespace HyperCasual.Analytics
{
    public interface IEventKey
    {
        string EventName { get; }

        int ParameterCount { get; }
        string[] ParameterNames { get; }
        Type[] ParameterTypes { get; }
        int MainParamIndex { get; }
    }
}
