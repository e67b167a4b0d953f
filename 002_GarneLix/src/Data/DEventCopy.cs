/*
 * Serializable holder that keeps a list of DEvent objects together as one object.
 */
using System;
using System.Collections.Generic;

namespace GarneLix.Data
{
    //事件复制存储
    [Serializable]
    public class DEventCopy
    {
        public List<DEvent> list;
    }
}
