/*
 * Both the CG and H handlers implement this to build each slot's record for ExtraEventHandler.
 */
using System.Collections.Generic;
using DataSet;

namespace ExtraScene
{
   
    

    public interface IExtraEventHandler
    {
        ButtonDatas GetButtonDatas(int nx, List<ExtraDataSet> dat);
    }

}
