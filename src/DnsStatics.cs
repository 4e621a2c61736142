/*
 * Caches IPv4 addresses for host names, resolved asynchronously through Dns.BeginGetHostEntry. A
 * name is stored with a null value while its lookup is pending. The callback then stores the first
 * InterNetwork address, or removes the entry on failure. Every dictionary access happens under a
 * lock because the callback may run on another thread.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Net;

/// <summary>
/// 发送网络请求静态类
/// </summary>
public static class DnsStatics
{
    /// <summary>
    /// Dns解析的缓存表
    /// </summary>
    static private Dictionary<string, IPAddress> _DnsStatics = new Dictionary<string, IPAddress>();
    /// <summary>
    /// 获取主机Dns解析信息的回调函数
    /// </summary>
    /// <param name="ar"></param>
    static public void GetHostEntryCallback(IAsyncResult ar)
    {
        string sDNS = (string)ar.AsyncState;
        try
        {
            IPHostEntry host = Dns.EndGetHostEntry(ar);
            foreach (IPAddress ip in host.AddressList)
            {
                if (AddressFamily.InterNetwork == ip.AddressFamily)
                {
                    lock (_DnsStatics) { _DnsStatics[sDNS] = ip; }
                    break;
                }
            }
        }
        catch (Exception)
        {
            // Removing the entry instead of leaving null lets a later AddDnsResolve call start a
            // fresh lookup.
            lock (_DnsStatics) { _DnsStatics.Remove(sDNS); }
        }
    }
    /// <summary>
    /// 添加 Dns解析
    /// </summary>
    /// <param name="dns"></param>
    static public void AddDnsResolve(string dns)
    {
        lock (_DnsStatics)
        {
            if (!_DnsStatics.ContainsKey(dns))
            {
                _DnsStatics.Add(dns, null);
                // The lookup starts inside the lock, and the null placeholder stops concurrent
                // callers from starting duplicate lookups.
                Dns.BeginGetHostEntry(dns, new AsyncCallback(GetHostEntryCallback), dns);
            }
        }
    }
    /// <summary>
    /// 获取Dns 对应的Ip   如果解析没有完成会返回null 
    /// </summary>
    /// <param name="dns"></param>
    /// <returns></returns>
    static public IPAddress GetDnsIp(string dns)
    {
        IPAddress ret = null;
        bool found;
        lock (_DnsStatics) { found = _DnsStatics.TryGetValue(dns, out ret); }
        if (found && ret != null)
        {
        }
        else
        {
            AddDnsResolve(dns);
        }

        return ret;
    }
}
