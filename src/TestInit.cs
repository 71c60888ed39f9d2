/*
 * On Awake, starts CrashlLog, then parses the three assigned CSV assets into their GlobalData
 * tables.
 */
using UnityEngine;

public class TestInit : BaseMono
{

    public TextAsset heros;
    public TextAsset pve;
    public TextAsset PvePlot;


    void Awake()
    {
        CrashlLog.Init();
        Helper.LoadCsv<CsvData>(heros, GlobalData.csvTable, 1);
        Helper.LoadCsv<PvePlot>(PvePlot, GlobalData.PvePlotTable);
        Helper.LoadCsv<Pve>(pve, GlobalData.PveTable);
    }
}
