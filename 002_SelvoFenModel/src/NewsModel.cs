/*
 * Carries one news record as string-only properties with no logic or validation, so values such as
 * IsHot and CreateTime stay raw text and any conversion to a flag or date is left to calling code.
 */
using System;

namespace SelvoFen.Model
{
    public class NewsModel
    {
        private string _id;
        private string _type;
        private string _title;
        /// <summary>
        /// A string rather than a bool, so whatever flag text the caller stores is kept as given.
        /// </summary>
        private string _ishot;
        private string _content;
        private string _sms;
        /// <summary>
        /// A string rather than a DateTime, so sorting or comparing records by it compares text.
        /// </summary>
        private string _createtime;
        private string _createby;
        private string _remark;

        public string Id
        {
            get { return _id; }
            set { _id = value; }
        }
        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }
        public string Type
        {
            get { return _type; }
            set { _type = value; }
        }
        public string IsHot
        {
            get { return _ishot; }
            set { _ishot = value; }
        }
        public string Content
        {
            get { return _content; }
            set { _content = value; }
        }
        public string Sms
        {
            get { return _sms; }
            set { _sms = value; }
        }
        public string CreateTime
        {
            get { return _createtime; }
            set { _createtime = value; }
        }
        public string CreateBy
        {
            get { return _createby; }
            set { _createby = value; }
        }
        /// <summary>
        /// The public name Remarks differs from its backing field _remark.
        /// </summary>
        public string Remarks
        {
            get { return _remark; }
            set { _remark = value; }
        }
    }
}
