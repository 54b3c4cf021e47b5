using System;

using CalleRix;

namespace PRIVARA.OrderController.Imaging
{
    public partial class CorrectionParam
    {
        public unsafe CorrectionParam()
        {
            _param = (sCorrectionParam*)Module1.@new((uint)sizeof(sCorrectionParam));

            _ymcd = new CorrectionParamYmcd(&_param->ymcd);
            _ymcd.PropertyChanged += OnYmcdChanged;
            _apf = new CorrectionParamApf(&_param->apf);
            _apf.PropertyChanged += OnApfChanged;
            _pivo = new CorrectionParamPivo(&_param->pivo);
            _pivo.PropertyChanged += OnPivoChanged;
        }

        ~CorrectionParam()
        {
            Dispose(false);
        }

        /// <summary>
        /// Takes every value of in_src, red-eye points included. Each part reports a change, so
        /// Dirty ends up true.
        /// </summary>
        public unsafe void Copy(CorrectionParam in_src)
        {
            CopyWithoutRedEye(in_src);
            _param->pivo = in_src._param->pivo;
            _pivo.OnPropertyChanged(string.Empty);
        }

        /// <summary>
        /// Takes step, Ymcd and Apf from in_src and keeps this object's red-eye settings.
        /// </summary>
        public unsafe void CopyWithoutRedEye(CorrectionParam in_src)
        {
            _param->step = in_src._param->step;
            _param->ymcd = in_src._param->ymcd;
            _param->apf = in_src._param->apf;
            OnPropertyChanged(nameofStep);
            _ymcd.OnPropertyChanged(string.Empty);
            _apf.OnPropertyChanged(string.Empty);
        }
    }
}
