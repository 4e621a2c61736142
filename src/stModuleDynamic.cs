using System.Collections.Generic;

// Module open times the server sets at login; they replace the table's times of those modules.
public class stModuleDynamic
{
    // Per module: id, week mask, then the number of time windows and each window's open and close
    // time ("hh.mm" as a float).
    public static void CreateFromPacket(NetPacket packet)
    {
        uint count;
        packet.Read(out count);
        for (uint i = 0; i < count; ++i)
        {
            int moduleId;
            int week;
            uint timeCount;
            packet.Read(out moduleId);
            packet.Read(out week);
            packet.Read(out timeCount);
            List<float> startTimes = new List<float>();
            List<float> endTimes = new List<float>();
            for (uint j = 0; j < timeCount; ++j)
            {
                float start;
                float end;
                packet.Read(out start);
                packet.Read(out end);
                startTimes.Add(start);
                endTimes.Add(end);
            }
            Struct_ModuleConfig config;
            if (Struct_ModuleConfig.mTemplateList.TryGetValue(moduleId, out config))
            {
                config.week = week;
                config.startOpenTime = startTimes;
                config.endCloseTime = endTimes;
            }
        }
    }
}
